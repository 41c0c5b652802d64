using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The share region is taken from three marker RectTransforms: the bottom-left corner comes from
/// InitialX's x and Height's y.
/// </summary>
public class ShareFunction : MonoBehaviour
{
    public RectTransform InitialX, Height, Width;
    EasyMobileInit easyMobile;
    Vector2 InitialPosition;
    float height, width;
    public Canvas myCanvas;

    void Start()
    {
        easyMobile = FindObjectOfType<EasyMobileInit>();
    }

    public void Clicked()
    {
        InitialPosition = new Vector3(InitialX.position.x, Height.position.y);
        // In screen space y grows upward, so this is the vertical distance from the Height marker
        // up to InitialX.
        height = InitialX.position.y - Height.position.y;
        width = Width.position.x - InitialX.position.x;

        if (!easyMobile)
        {
            easyMobile = FindObjectOfType<EasyMobileInit>();
        }


        easyMobile.ShareScreenShot(InitialPosition.x, InitialPosition.y, width, height);
    }
}
