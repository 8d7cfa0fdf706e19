/*
 * Shows the player's chosen body color on UI images, for the body, the skin body and its hand, and
 * lets the player step through the colors. The id is read from and saved to PlayerPrefs under
 * "PlayerColorId", the same key the Spine-based selector uses. Each change repaints all six
 * images. Main images take colorList and shadow images take ColorListShadow at the same index.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class ColorSelectorSkinsScene : MonoBehaviour
{

    private int colorId;
    public Image bodyColor;
    public Image bodyShadowColor;
    public Image skinBodyColor;
    public Image skinBodyShadowColor;
    public Image skinBodyHandColor;
    public Image skinBodyHandShadowColor;

    void Start()
    {
      // Starts from the saved id, or 0 if none; this id is also the cursor the step methods move.
      colorId = PlayerPrefs.GetInt("PlayerColorId", 0);
      bodyColor.color = GameManager.Instance.colorList[colorId];
      bodyShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
      skinBodyColor.color = GameManager.Instance.colorList[colorId];
      skinBodyShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
      skinBodyHandColor.color = GameManager.Instance.colorList[colorId];
      skinBodyHandShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
    }

    public void getNextColor()
    {
      // Only colorList.Count sets the wrap point, so ColorListShadow needs at least as many
      // entries.
      if(colorId == GameManager.Instance.colorList.Count - 1){
        colorId = 0;
      }else{
        colorId++;
      }
      // Saving before repainting means a selector that starts later picks up this id.
      PlayerPrefs.SetInt("PlayerColorId", colorId);
      bodyColor.color = GameManager.Instance.colorList[colorId];
      bodyShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
      skinBodyColor.color = GameManager.Instance.colorList[colorId];
      skinBodyShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
      skinBodyHandColor.color = GameManager.Instance.colorList[colorId];
      skinBodyHandShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
    }

    public void getPrevColor()
    {
      // Stepping back from 0 lands on the last color, so the cycle never leaves the list.
      if(colorId == 0){
        colorId = GameManager.Instance.colorList.Count - 1;
      } else{
        colorId--;
      }
      PlayerPrefs.SetInt("PlayerColorId", colorId);
      bodyColor.color = GameManager.Instance.colorList[colorId];
      bodyShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
      skinBodyColor.color = GameManager.Instance.colorList[colorId];
      skinBodyShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
      skinBodyHandColor.color = GameManager.Instance.colorList[colorId];
      skinBodyHandShadowColor.color = GameManager.Instance.ColorListShadow[colorId];
    }
}
