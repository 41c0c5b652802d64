using UnityEngine;

/*  CLASS: SkinManager
 *  DESC: Puts a skin's sprites on the penguin's parts. Body skins fill bodyParts and shoe skins fill
 *        feetParts only, so a shoe skin can be loaded after a body skin.
 */
public class SkinManager : MonoBehaviour
{
    [System.Serializable]
    public class Skin
    {
        public string name;
        // One sprite per part, in the order of bodyParts or feetParts.
        public Sprite[] sprites;
    }

    public SpriteRenderer[] bodyParts;
    public SpriteRenderer[] feetParts;

    public Skin[] bodySkins;
    public Skin[] shoeSkins;

    // An unknown name changes nothing.
    public void LoadSkinByString(string skinName)
    {
        if (!LoadSkin(bodySkins, bodyParts, skinName))
        {
            LoadSkin(shoeSkins, feetParts, skinName);
        }
    }

    bool LoadSkin(Skin[] skins, SpriteRenderer[] parts, string skinName)
    {
        for (int i = 0; i < skins.Length; i++)
        {
            if (skins[i].name == skinName)
            {
                for (int j = 0; j < parts.Length && j < skins[i].sprites.Length; j++)
                {
                    parts[j].sprite = skins[i].sprites[j];
                }
                return true;
            }
        }
        return false;
    }
}
