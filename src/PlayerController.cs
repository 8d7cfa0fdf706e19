/*
 * Drives the player's ninja and its HUD each frame: raw joystick axes become a velocity and a
 * facing angle, and the rage meter drains over time while the bar follows it. Other code feeds it
 * through the public methods: getRagePoint fills the meter and starts rage, stopRage empties it,
 * updateAxeSlots and the dash methods refresh slots and buttons, and getInfoText shows floating
 * messages. OnEnable resets the round values, and getPreviousLevel then rescales the player,
 * camera and rage target for a resumed level.
 */
using System.Collections;
using System.Collections.Generic;
using CnControls;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;
    public Camera gameCamera;
    public Ninja playerNinja;
    [SerializeField] public float minZoomValue;
    [SerializeField] public float initialZoomFactor;

    /// <summary>
    /// Current rage meter value; the bar width is ragePoint / targetRagePoint, and reaching
    /// targetRagePoint triggers rage.
    /// </summary>
    public float ragePoint;
    public float targetRagePoint;
    public float maxDirectionMagnitude;
    public float directionMagnitude;
    public float currentSpeed;
    public int previousLevel;
    private float angle;
    private float horizontalMovement;
    private float verticalMovement;
    public bool isStartingFromLastLevel;

    public Vector3 mouseToWorldPosition;
    public Vector2 velocity;
    public Vector2 direction;
    public Vector2 lastDirection;

    public Transform axeSlotsParent;
    public Transform rageBarFiller;
    public GameObject rageBarDudeStrokeObject;
    public GameObject rageBarDudeShadowObject;
    public SpriteRenderer rageBarFillerSprite;
    public SpriteRenderer rageBarDudeHead;
    public SpriteRenderer rageBarDudeShadow;
    public  Text      levelText;
    public  TextMesh  deadText;
    public  TextMesh[] infoTexts;
    private Vector3   cross;
    /// <summary>
    /// Reused scale vector for the bar filler, in which only x changes, carrying the fill fraction.
    /// </summary>
    private Vector3   tempRageBarScale;
    public  Image     shootButtonImage;
    public  Image     dashButtonImage;
    public  Image     dashCooldownImage;
    public  Image     dashGlowImage;
    public  float     dashBarGlowAlpha = 146 / 255f;
    public  Image     levelProgressBar;
    public  Image     dashBarCooldownImage;
    public  Button    dashButton;
    public  Button    shootButton;

    public  SkeletonAnimation rageBarFlameAnimation;
    public  Color             lowAlphaWhite;
    public  Spine.Slot        rageBarFlame;
    public  Spine.Slot        rageBarFlameShadow;
    private Rigidbody2D       rgbd;

    void Awake()
    {
        // A second instance destroys only this component, not its GameObject, and Instance keeps
        // pointing at the first.
        if (Instance == null)
        {
            Instance = this;
        }
        else { Destroy(this); }

        rgbd = GetComponent<Rigidbody2D>();

        for (int i = 0; i < infoTexts.Length; i++)
        {
            infoTexts[i].GetComponent<MeshRenderer>().sortingLayerName = "PlayerName";
            infoTexts[i].GetComponent<MeshRenderer>().sortingOrder     = 1;
            infoTexts[i].gameObject.SetActive(false);
        }

        tempRageBarScale = Vector3.one;
        rageBarFlame = rageBarFlameAnimation.Skeleton.FindSlot("flameAnimf0_layer1");
        rageBarFlameShadow = rageBarFlameAnimation.Skeleton.FindSlot("flameAnimf0_layer0");

        deadText.GetComponent<MeshRenderer>().sortingLayerName = "PlayerName";
    }

    void OnEnable()
    {
        deadText.gameObject.SetActive(false);

        horizontalMovement       = 0;
        verticalMovement         = 0;
        lastDirection            = Vector2.up;
        cross                    = Vector3.zero;
        velocity                 = Vector2.zero;
        angle                    = 0;
        dashCooldownImage.fillAmount = 1f;
        dashButton.enabled = true;
        shootButtonImage.color     = Color.white;
        shootButton.enabled        = true;

        levelProgressBar.fillAmount = 0f;
        levelText.text              = "Level  1";


        // Each round starts with the meter half full, 5 of 10, matching the 0.5 bar scale.
        ragePoint                  = 5f;
        tempRageBarScale.x         = 0.5f;
        targetRagePoint            = 10f;
        rageBarFiller.localScale    = tempRageBarScale;
        rageBarFlameAnimation.gameObject.SetActive(false);
        rageBarDudeShadowObject.SetActive(true);
        rageBarDudeStrokeObject.SetActive(true);

        for (int i = 0; i < infoTexts.Length; i++)
        {
            infoTexts[i].gameObject.SetActive(false);
        }

        // Only the first axe slot is shown, with its icon; the rest stay hidden until
        // updateAxeSlots runs.
        for (int i = 0; i < axeSlotsParent.childCount; i++)
        {
            if (i != 0)
            {
                axeSlotsParent.GetChild(i).GetChild(0).gameObject.SetActive(false);
                axeSlotsParent.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                axeSlotsParent.GetChild(i)
                              .GetChild(0)
                              .gameObject.SetActive(true);
                axeSlotsParent.GetChild(i).gameObject.SetActive(true);
            }
        }
    }


    void Update()
    {
        if (!playerNinja.isDead)
        {
            // Accumulates time alive, added only while the ninja is not dead.
            GameManager.Instance.playerDieTime += Time.deltaTime;
            MovementInput();

            // Vector2.Angle gives an unsigned 0 to 180 angle from +x. A negative cross product z
            // marks a clockwise direction, so the angle becomes 360 minus that value, and 180 is
            // added before applying. Example: facing down (0,-1) gives 90, cross z is -1, so 270,
            // then 450, which Euler treats as 90.
            cross = Vector3.Cross(new Vector2(1, 0), lastDirection);

            angle = Vector2.Angle(new Vector2(1, 0), lastDirection);


            if (cross.z < 0)
            {
                angle = 360.0f - angle;
            }

            angle += 180;

            if (playerNinja.body.rotation.z != angle)
                playerNinja.body.rotation = Quaternion.Euler(0f, 0f, angle);

            // Input velocity is not applied while dashing, so whatever velocity the dash gave the
            // body stays in effect.
            if (!playerNinja.isDashing)
            {
                rgbd.velocity = velocity;
            }

            //handle the rage bar
            if (!playerNinja.isRaging)
            {
                // Outside rage the meter drains 0.5 points per second, so the starting 5 points
                // empty in 10 seconds. The else branch clamps an overshoot below zero back to
                // exactly 0.
                if (ragePoint > 0)
                {
                    ragePoint -= Time.deltaTime * 0.5f;
                    tempRageBarScale.x = ragePoint / targetRagePoint;
                    rageBarFiller.localScale = tempRageBarScale;
                }
                else if (ragePoint != 0)
                {
                    ragePoint = 0f;
                    tempRageBarScale.x = 0f;
                    rageBarFiller.localScale = tempRageBarScale;
                }
            }else
            {
                // During rage the bar only mirrors ragePoint, which this method does not change
                // here.
                tempRageBarScale.x = ragePoint / targetRagePoint;
                rageBarFiller.localScale = tempRageBarScale;
            }
        }
    }

    void MovementInput()
    {
        // Raw axes are normalized so diagonal input is no faster than straight input; a zero
        // vector stays zero, which keeps the ninja still.
        horizontalMovement = CnInputManager.GetAxisRaw("Horizontal");
        verticalMovement   = CnInputManager.GetAxisRaw("Vertical");
        direction          = new Vector2(horizontalMovement, verticalMovement);
        // Speed is reread every frame, so changes to movementSpeed, such as from getPreviousLevel,
        // take effect at once.
        currentSpeed       = playerNinja.movementSpeed;

        direction.Normalize();

        // lastDirection keeps the last non-zero heading, so the ninja keeps facing that way when
        // the stick is released.
        if (direction != Vector2.zero)
        {
            lastDirection = direction;
        }

        velocity = direction * currentSpeed;
    }

    public void activateDash()
    {
        dashButton.enabled         = true;
        dashButtonImage.color = Color.white;
    }

    /// <summary>
    /// Disabling also empties the cooldown fill image, which OnEnable sets to 1.
    /// </summary>
    public void disableDashButton()
    {
        dashButton.enabled         = false;
        dashButtonImage.color = lowAlphaWhite;
        dashCooldownImage.fillAmount     = 0f;
    }

    /// <summary>
    /// Uses the first inactive info text; if all are showing, the message is dropped. Each text
    /// rises 2.5 units over 1 second while textFader fades it over about 1.1 seconds and then
    /// deactivates it, freeing the slot.
    /// </summary>
    public void getInfoText(string text)
    {
        for (int i = 0; i < infoTexts.Length; i++)
        {
            if (!infoTexts[i].gameObject.activeSelf)
            {
                infoTexts[i].text = text;
                infoTexts[i].transform.localPosition = Vector3.zero;
                infoTexts[i].color = Color.black;
                infoTexts[i].gameObject.SetActive(true);
                infoTexts[i].transform.DOLocalMoveY(2.5f, 1f);
                StartCoroutine(textFader(infoTexts[i], 1.1f, true));
                break;
            }
        }
    }


    /// <summary>
    /// Each slot has three states: icon shown for owned axes, an empty frame for slots below
    /// slotCount, and hidden otherwise. Example: 2 owned axes and slotCount 3 show icons in slots 0
    /// and 1, an empty frame in slot 2, and hide the rest.
    /// </summary>
    public void updateAxeSlots()
    {
        for (int i = 0; i < axeSlotsParent.childCount; i++)
        {
            if (i < playerNinja.ownedAxes.Count)
            {
                axeSlotsParent.GetChild(i).GetChild(0).gameObject.SetActive(true);
                axeSlotsParent.GetChild(i).gameObject.SetActive(true);
            }
            else if (i < playerNinja.slotCount)
            {
                axeSlotsParent.GetChild(i).GetChild(0).gameObject.SetActive(false);
                axeSlotsParent.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                axeSlotsParent.GetChild(i).GetChild(0).gameObject.SetActive(false);
                axeSlotsParent.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Restores the player at previousLevel, which must be at least 1 and within
    /// levelTargetProgresses. Growth compounds per level above 1: with previousLevel 3, scale is
    /// 1.07^2 ≈ 1.145, speed is multiplied by 0.95^2 ≈ 0.903, camera size by 1.055^2 ≈ 1.113, and
    /// the rage target becomes 14.4. Speed and camera size are multiplied, not set, so the result
    /// assumes they still hold level-1 values.
    /// </summary>
    public void getPreviousLevel(int score)
    {
        playerNinja.level     = previousLevel;
        playerNinja.slotCount = previousLevel;
        levelText.text        = "Level  " + previousLevel;
        playerNinja.targetLevelProgress = GameManager.Instance.levelTargetProgresses[playerNinja.level - 1];
        transform.localScale = Vector3.one * (Mathf.Pow(1.07f, previousLevel - 1));
        playerNinja.movementSpeed =
            playerNinja.movementSpeed * Mathf.Pow(0.95f, previousLevel - 1);
        gameCamera.orthographicSize =
            gameCamera.orthographicSize * Mathf.Pow(1.055f, previousLevel - 1);

        // Slot visuals are refreshed after slotCount changes, then the ninja's own axe methods
        // run, and the saved score is applied last.
        updateAxeSlots();
        playerNinja.fullYourAxeSlots();
        playerNinja.removeNonAttachedAxes();
        playerNinja.score = score;
        targetRagePoint = Mathf.Pow(1.2f, previousLevel - 1) * 10f;
    }

    public void getRagePoint(float point)
    {
        ragePoint += point;

        // Reaching the target caps the meter, fills the bar fully, swaps the idle figure's visuals
        // for the flame animation and starts rage on the ninja.
        if (ragePoint >= targetRagePoint)
        {
            ragePoint        = targetRagePoint;
            rageBarFiller.localScale = Vector3.one;
            rageBarFlameAnimation.gameObject.SetActive(true);
            rageBarDudeShadowObject.SetActive(false);
            rageBarDudeStrokeObject.SetActive(false);
            getInfoText("RAGE!!!");
            playerNinja.rage();
        }
        else
        {
            tempRageBarScale.x       = ragePoint / targetRagePoint;
            rageBarFiller.localScale = tempRageBarScale;
        }
    }

    /// <summary>
    /// Ends rage by emptying the meter and restoring the idle bar visuals that getRagePoint hid.
    /// </summary>
    public void stopRage()
    {
        ragePoint        = 0f;
        tempRageBarScale.x       = 0f;
        rageBarFiller.localScale = tempRageBarScale;
        rageBarFlameAnimation.gameObject.SetActive(false);
        rageBarDudeShadowObject.SetActive(true);
        rageBarDudeStrokeObject.SetActive(true);
        getInfoText("愤怒终止!");
    }

    /// <summary>
    /// Steps alpha by 0.05 every time * 0.05 seconds, so about 20 steps span roughly the given
    /// time; with 1.1, each wait is 0.055 seconds. A fade-out deactivates the text at the end,
    /// which is how getInfoText finds a free slot. A fade-in starts from the text's current alpha.
    /// </summary>
    IEnumerator textFader(TextMesh text, float time, bool isFadeOut)
    {
        Color tempColor = text.color;
        if (isFadeOut)
        {
            while (text.color.a > 0.0f)
            {
                tempColor.a -= 0.05f;
                text.color  =  tempColor;
                yield return new WaitForSeconds(time * 0.05f);
            }

            text.gameObject.SetActive(false);
        }
        else
        {
            while (text.color.a < 1.0f)
            {
                tempColor.a += 0.05f;
                text.color  =  tempColor;
                yield return new WaitForSeconds(time * 0.05f);
            }
        }
    }
}
