/*
 * Lets the player cycle through body colors on a Spine character and keeps the choice. Awake
 * caches four skeleton slots and Start paints them from the id saved under "PlayerColorId". The
 * next/previous methods step that id with wraparound, save it and repaint. Body and hand slots
 * take the main color list, and their shadow slots take the entry at the same index in the shadow
 * list.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class ColorSelector : MonoBehaviour
{

    private int colorId;
    public SkeletonAnimation bodyAnimation;
    Spine.Slot headSlot;
    Spine.Slot headShadowSlot;
    Spine.Slot handSlot;
    Spine.Slot handShadowSlot;

    /// <summary>
    /// Awake runs before Start, so the slots are already cached when Start colors them.
    /// </summary>
    private void Awake()
    {
      headSlot = bodyAnimation.Skeleton.FindSlot("guy_background");
      headShadowSlot = bodyAnimation.Skeleton.FindSlot("guy_shadow");
      handSlot = bodyAnimation.Skeleton.FindSlot("hand_background");
      handShadowSlot = bodyAnimation.Skeleton.FindSlot("hand_shadow");
    }

    void Start()
    {
      // Defaults to 0 when nothing is saved; the saved id must be a valid index into both lists.
      colorId = PlayerPrefs.GetInt("PlayerColorId", 0);
      headSlot.SetColor(GameManager.Instance.colorList[PlayerPrefs.GetInt("PlayerColorId")]);
      headShadowSlot.SetColor (GameManager.Instance.ColorListShadow[PlayerPrefs.GetInt("PlayerColorId")]);
      handSlot.SetColor(GameManager.Instance.colorList[PlayerPrefs.GetInt("PlayerColorId")]);
      handShadowSlot.SetColor (GameManager.Instance.ColorListShadow[PlayerPrefs.GetInt("PlayerColorId")]);
    }

    public void getNextColor()
    {
      // Wraps past the end: with five colors, id 4 becomes 0.
      if(colorId == GameManager.Instance.colorList.Count - 1){
        colorId = 0;
      }else{
        colorId++;
      }
      PlayerPrefs.SetInt("PlayerColorId", colorId);
      headSlot.SetColor (GameManager.Instance.colorList[colorId]);
      headShadowSlot.SetColor (GameManager.Instance.ColorListShadow[colorId]);
      handSlot.SetColor (GameManager.Instance.colorList[colorId]);
      handShadowSlot.SetColor (GameManager.Instance.ColorListShadow[colorId]);
    }

    public void getPrevColor()
    {
      // Wraps backwards: with five colors, id 0 becomes 4.
      if(colorId == 0){
        colorId = GameManager.Instance.colorList.Count - 1;
      }else{
        colorId--;
      }
      PlayerPrefs.SetInt("PlayerColorId", colorId);
      headSlot.SetColor (GameManager.Instance.colorList[colorId]);
      headShadowSlot.SetColor (GameManager.Instance.ColorListShadow[colorId]);
      handSlot.SetColor (GameManager.Instance.colorList[colorId]);
      handShadowSlot.SetColor (GameManager.Instance.ColorListShadow[colorId]);
    }
}
