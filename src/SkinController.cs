/*
 * Drives one entry in a skin selection list: it reads a saved unlock flag in Awake, switches
 * between a locked, equip or equipped panel, and saves unlocks and the equipped choice in
 * PlayerPrefs. Equipping one skin walks GameManager's skinsList and refreshes every other entry by
 * name. Locked skins with a kill or piece target show saved progress against that target.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Runtime.InteropServices;

public class SkinController : MonoBehaviour {

    public bool isDefaultSkin;  // 是否为默认皮肤（木棍人）
    public bool isEquipped;     // 当前皮肤是否被装备
    public bool isLocked;       // 当前皮肤是否被锁

    // 社交皮肤解锁条件
    public bool isLikeFacebookSkin;
    public bool isFollowTwitterSkin;
    public bool isYoutubeSkin;
    public bool isInstagramSkin;

    // UI相关
    public GameObject lockedPanel;              // 锁定状态下的面板
    public GameObject lockedPanelWeb;           // 锁定状态下的面板
    public GameObject equipButton;              // 装备按钮
    public GameObject equippedPanel;            // 已装备面板
    public GameObject progressObject;           // 进度条
    public Sprite bodySprite;                   // 皮肤外观图片
    public Text progressText;                    // 进度文字
    public Text skinName;                        // 皮肤名称


    /// <summary>
    /// Binds to a native function named openWindow linked into the player build, declared here as a
    /// static extern.
    /// </summary>
    [DllImport("__Internal")]
    public static extern void openWindow(string url);

    public int killProgressCount;               // 指定解锁当前皮肤需要杀死的敌人数量
    public int scoreCount;                      // 指定解锁当前皮肤需要的成绩
    public int oneGameKillCount;                // 指定解锁当前皮肤需要一局中杀死的敌人数量
    public int surviveTime;                     // 指定解锁当前皮肤需要的存活时间
    public int oneGameCollectPieceCount;        // 指定解锁当前皮肤需要的一局中收集的碎片数量
    public int totalCollectPieceCount;          // 指定解锁当前皮肤需要的累计收集的碎片数

    int skinSiblingIndex;                       // 当前皮肤在皮肤列表中的序号

    GameObject _currentLockedPanel; // 根据判断，返回当前的lockedPanel
    /// <summary>
    /// Lazily caches lockedPanel, and all locked-panel switching in this class goes through this
    /// property.
    /// </summary>
    GameObject CurrentLockedPanel
    {
        get
        {
            if (_currentLockedPanel == null)
            {
                _currentLockedPanel = lockedPanel;
            }
            return _currentLockedPanel;
        }
    }
    /// <summary>
    /// Awake runs before OnEnable, so isLocked is set here before initializeSkin reads it. The key
    /// is per object name: 0 or a missing key means locked, and unlockSkin writes 1, so renaming
    /// the object drops its saved unlock.
    /// </summary>
    private void Awake()
    {
        // The default skin never reads PlayerPrefs and is always unlocked.
        if (isDefaultSkin)
        {
            isLocked = false;
            return;
        }

        if (PlayerPrefs.GetInt("SkinStatus" + transform.name, 0) == 0)
        {
            isLocked = true;
        }
        else
        {
            isLocked = false;
        }
    }
    /// <summary>
    /// Panels are initialized first, then these four named entries are deactivated on every enable,
    /// so they stay hidden whatever their lock state.
    /// </summary>
    private void OnEnable()
    {
        initializeSkin();
        if (this.name.Equals("KnightSkin"))
        {
            gameObject.SetActive(false);
        }
        if (this.name.Equals("FacebookSkin"))
        {
            gameObject.SetActive(false);
        }
        if (this.name.Equals("TwitterSkin"))
        {
            gameObject.SetActive(false);
        }
        if (this.name.Equals("GreenManSkin"))
        {
            gameObject.SetActive(false);
        }
    }


    // 初始化每个皮肤的选取状态
    public void initializeSkin()
    {
        if (isDefaultSkin)      // 如果是默认的皮肤则解锁
        {
            isLocked = false;
        }

        if (isLocked)   // 判断为锁定的话则将显示锁定的按钮
        {
            CurrentLockedPanel.SetActive(true);
            equipButton.SetActive(false);
            equippedPanel.SetActive(false);

            #region 添加进度的兼容
            // A kill target takes precedence over a piece target; with a saved KillProgressCount
            // of 12 and killProgressCount 50 the text reads "12 / 50".
            if (killProgressCount != 0 || totalCollectPieceCount != 0)
            {
                if (killProgressCount != 0)
                {
                    Debug.Log("====> SkinController.initializeSkin===设置进行中数字的位置");
                    progressText.text = PlayerPrefs.GetInt("KillProgressCount") + " / " + killProgressCount;
                }
                else if (totalCollectPieceCount != 0)
                {
                    progressText.text = PlayerPrefs.GetInt("CollectPieceCount") + " / " + totalCollectPieceCount;
                }
                progressObject.SetActive(true);
            }
            else
            {
                // A locked skin with neither target set shows no progress bar.
                progressObject.SetActive(false);
            }
            #endregion
        }
        else if (isEquipped)    // 判断为当前皮肤已被装备
        {
            CurrentLockedPanel.SetActive(false);
            equipButton.SetActive(false);
            equippedPanel.SetActive(true);
        }
        else        // 判断为未锁定则将显示装备的按钮
        {
            CurrentLockedPanel.SetActive(false);
            equipButton.SetActive(true);
            equippedPanel.SetActive(false);
        }

    }

    // 装备皮肤
    public void equipSkin()
    {
        // The saved EquippedSkinId is this object's sibling index, so reordering the skins in the
        // hierarchy changes which skin a stored id refers to.
        isEquipped = true;

        CurrentLockedPanel.SetActive(false);
        equipButton.SetActive(false);
        equippedPanel.SetActive(true);

        // 装备皮肤后将其他装备卸下
        for (int i = 0; i < GameManager.Instance.skinsList.Count; i++)
        {
            // Entries are matched by object name, so any other skin sharing this name is skipped.
            // initializeSkin redraws its panels from the lock state before unEquipSkin clears the
            // equipped flag.
            if (GameManager.Instance.skinsList[i].name != transform.name)
            {
                GameManager.Instance.skinsList[i].initializeSkin();
                GameManager.Instance.skinsList[i].unEquipSkin();
            }
        }

        // 记录被装备皮肤的序号
        PlayerPrefs.SetInt("EquippedSkinId", transform.GetSiblingIndex());
    }

    // 卸下装备
    public void unEquipSkin()
    {
        // Only the unlocked branch clears isEquipped; the locked branch just redraws the locked
        // panel and progress, the same way initializeSkin does.
        if (isLocked == false)
        {
            isEquipped = false;
            CurrentLockedPanel.SetActive(false);
            equipButton.SetActive(true);
            equippedPanel.SetActive(false);
        }
        else
        {
            CurrentLockedPanel.SetActive(true);
            equipButton.SetActive(false);
            equippedPanel.SetActive(false);

            #region 添加进度的兼容
            if (killProgressCount != 0 || totalCollectPieceCount != 0)
            {
                if (killProgressCount != 0)
                {
                    progressText.text = PlayerPrefs.GetInt("KillProgressCount") + " / " + killProgressCount;
                }
                else if (totalCollectPieceCount != 0)
                {
                    progressText.text = PlayerPrefs.GetInt("CollectPieceCount") + " / " + totalCollectPieceCount;
                }
                progressObject.SetActive(true);
            }
            else
            {
                progressObject.SetActive(false);
            }
            #endregion
        }
    }

    // 解锁皮肤
    public void unlockSkin()
    {
        // The unlock is saved before equipping, so unlocking always also equips this skin and
        // unequips the others.
        PlayerPrefs.SetInt("SkinStatus" + transform.name, 1);
        isLocked = false;
        equipSkin();
    }
    public void doSkinAction()
    {
    }
    public void doSkinActionWeb()
    {
    }
}
