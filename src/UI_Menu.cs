/*
 * Move requests are stored in flags and applied to the Animator on the next Update, which sets one
 * bool and clears the other. If both are pending, up wins and down waits a frame. GetEndAnimation
 * reports AnimationFinished and can deactivate the object.
 */
using UnityEngine;

public class UI_Menu : MonoBehaviour
{
    Animator myAnim;

    bool moveUp, moveDown;
    public bool AnimationFinished = false;

    void Awake()
    {
        myAnim = GetComponent<Animator>();
    }

    void Update()
    {
        if (moveUp)
        {
            myAnim.SetBool("MoveDown", false);
            myAnim.SetBool("MoveUp", true);
            moveUp = false;
        }
        else if (moveDown)
        {
            myAnim.SetBool("MoveUp", false);
            myAnim.SetBool("MoveDown", true);
            moveDown = false;
        }

    }

    public bool GetEndAnimation(bool deActivate)
    {
        if (AnimationFinished)
        {
            if (deActivate)
            {
                gameObject.SetActive(false);
            }
            return true;

        }
        return false;
    }

    public void MoveUpFromView()
    {
        moveUp = true;
    }

    public void MoveDownFromView()
    {
        moveDown = true;
    }
}
