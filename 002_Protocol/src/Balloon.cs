/*
 * A speech balloon that caches its label and background on first use, either in Awake or at the
 * first SetSpeach, and shows text in a label 288 wide that grows in height. SetSpeach turns the
 * object off and on again after setting the text.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
    UILabel lbl_speach;
    UISprite sprt_balloon;

    public void Awake()
    {
        if(lbl_speach == null)
        {
            Init();
        }
    }

    public void Init()
    {
        lbl_speach = transform.Find("Label_Talk").GetComponent<UILabel>();
        sprt_balloon = transform.Find("Sprite_Balloon").GetComponent<UISprite>();
        // ResizeHeight keeps the width fixed at 288 and lets longer text extend the label
        // vertically.
        lbl_speach.overflowMethod = UILabel.Overflow.ResizeHeight;
        lbl_speach.width = 288;
    }

    public void SetSpeach(string speach)
    {
        if(lbl_speach == null)
        {
            Init();
        }

        lbl_speach.text = speach;

        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}
