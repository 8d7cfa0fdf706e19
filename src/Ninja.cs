using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;

public class Ninja : MonoBehaviour {
    public PlayerController pController; //ControlScript for the player ninja
    public Vector2 direction; //The last direction of the ninja is facing
    public Vector2 velocity; //The movement velocity of the ninja
    public Vector2 throwPosition; //The position of the head of the ninja look down, left, right, up depending of ninja direction
    public Vector3 throwRotation; //The rotation of ninja when it's throwing
    public Transform body; //Body transform object of the ninja
    public Transform nearestNinja; //The transform of the closest ninja to target (for AI control)
    public Transform nearestAxe; //The transform of the closest axe to the ninja (for AI control)
    public Transform axesParent; //The parent for the axes that ninja owns
    public GameObject rageAnimObject; //The special animation skeleton for when ninja is in rage mode
    private float initialDashCooldown = 3f; //The cooldown time for the ninja to be able to regain dashing
    private Transform closestNinjaToSpawn; //The nearest ninja of the ninja 
    public SkeletonAnimation bodyAnimation; //The body animation skeleton of the ninja 
    public SkeletonAnimation rageAnimation; //The rage mode animation skeleton of the ninja 
    public BoxCollider2D bodyCollider; //The box collider of the ninja body
    public TextMesh playerName; //The playername text for ninja
    public int score; //The score of the ninja 
    public int slotCount; //The slot count(capacity) of the ninja 
    public int level; //The level of the ninja 
    public bool isDead = true; //Flag to be sure that ninja is alive so no other courutins are triggered
    public List<Axe> ownedAxes; //The axes of the ninja that are in adjustable positions
    private int tryCount; //The amount of try to spawn ninja safely away from crowd
    private int tempId; //A temporary id used for choosing ninja color by its index
    private int randomSkinId; //A temporary int for random skin equip to AI
    public float movementSpeed; //Movement speed of the ninja
    public float targetLevelProgress; //The target ammount of kills before level up
    public float dashCooldownTimer; //The timer for dash cooldown of the ninja
    public float rageTimer; //The timer for rage mode of ninja
    public float aiRagePoint; //Ragepoint of the AI ninja
    private float dist; //Distance between the closest ninja to target from the ninja
    private float levelProgress; //Levelprogress of the ninja
    private bool isLevelingUp; //Flag to hold the player's level ups while the level up progress tween is running
    private float levelUpExtraProgress; //The level progress the player gains while leveling up, carried to the next level
    public bool playerTargetter; //Flag to make player targetter for AI ninja
    public bool isThrowing; //Flag to control ninja throw status
    public bool isDashing; //Flag to contol ninja dash status
    public bool canDash; //Flag to contol ninja dash status
    public bool isRaging; //Flag to contol ninja rage status
    public bool isSkinEquipped; //Flag to check if ninja skin is equipped
    public TrailRenderer dashTrail; //Dash trail of the ninja
    public SpriteRenderer glowSprite; //Level up soft circle around the ninja
    private bool canSpawn; //Boolean to confirm that ninja spawned safely away from other ninjas or not
    private bool isFirstEnablePassed; //Flag to control first trigger of onEnable() function
    private bool isGlowing; //Flag to control level up glowing
    private bool isBigAI; //Flag to control big nms
    public Color ninjaColor; //The ninja color which is picked or random 
    public Color ninjaShadowColor; //The ninja shadow color which is picked or random 
    public Color nameColor; //Color to be used in fading of playername
    public List<Vector2> oneAxedLineUp; //Axe position for one axe ninja
    public List<Vector2> twoAxedLineup; //Axe position for two axe ninja
    public List<Vector2> threeAxedLineup; //Axe position for three axe ninja
    public List<Vector2> fourAxedLineup; //Axe position for four axe ninja
    public List<Vector2> fiveAxedLineup; //Axe position for five axe ninja
    public List<Vector2> sixAxedLineup; //Axe position for six axe ninja
    public List<Vector2> tempLineUpList; //List to hold axe linup for comparing with positions
    public List<Vector3> oneAxedLineUpRotations; //Rotations for one axed ninja
    public List<Vector3> twoAxedLineupRotations; //Rotations for two axed ninja
    public List<Vector3> threeAxedLineupRotations; //Rotations for three axed ninja
    public List<Vector3> fourAxedLineupRotations; //Rotations for four axed ninja
    public List<Vector3> fiveAxedLineupRotations; //Rotations for five axed ninja
    public List<Vector3> sixAxedLineupRotations; //Rotations for six axed ninja
    public List<Vector3> tempLineupRotationList; //List to hold axe rotations for comparing for the reoffsets
    private Color tempGlowColor; //Temporary color for the lerping of the level up glowness
    private Color tempTrailColor; //Temporary color for the dash trail color
    private Color tempDieColor; //Temporary color for the ninja body color while dying, to make them transparent
    private Color tempNameColor; //Temporary variable for the fading of the player name
    private Color dashBarGlowColor; //Temporary dash bar glow value for color picked ninja
    private Rigidbody2D rgbd; //THe ninja's rigidbody
    private Brain brain; //The brain control script for AI ninjas
    private Vector2 newPosition; //The new position for ninjas to repositon
    private Vector3 tempScale; //Temporary scale variable
    private GameObject tempAxe;
    private GameObject tempRageAxe;
    private Spine.Slot headSlot;
    private Spine.Slot headShadowSlot;
    private Spine.Slot handSlot;
    private Spine.Slot handShadowSlot;
    private Spine.Slot eyesSlot;
    private Spine.Slot strokeSlot;
    private Spine.Slot rageSlot;
    private Spine.Slot rageShadowSlot;
    public Spine.Slot crownSlot;
    private Vector2 axeDirection;
    private bool rageFlag;


    private GameObject[] pieceList; //Game object array to hold ninja pieces that will be  spawn
    private Color tempDieEffectColor; //Temporary die color parameter for devide effect of ninja
    private int numberOfPieces; //Number of pieces for die ffect
    private float baseDegree, degree;
    private Vector3 dragPositionVector;

    //Running at first
    private void Awake() {
        //For AI and Player ninjas
        score = 0;
        playerName.GetComponent<MeshRenderer>().sortingLayerName = "PlayerName";

        //Get Components and init the lists
        brain = GetComponent<Brain>();
        pController = GetComponent<PlayerController>();
        rgbd = GetComponent<Rigidbody2D>();
        ownedAxes = new List<Axe>();
        tempLineUpList = new List<Vector2>();
        tempLineupRotationList = new List<Vector3>();

        //Fetch the slots of the ninja
        crownSlot = bodyAnimation.Skeleton.FindSlot("crown");
        headSlot = bodyAnimation.Skeleton.FindSlot("guy_background");
        headShadowSlot = bodyAnimation.Skeleton.FindSlot("guy_shadow");
        handSlot = bodyAnimation.Skeleton.FindSlot("hand_background");
        handShadowSlot = bodyAnimation.Skeleton.FindSlot("hand_shadow");
        eyesSlot = bodyAnimation.Skeleton.FindSlot("eyes");
        strokeSlot = bodyAnimation.Skeleton.FindSlot("guy_stroke");
        rageSlot = rageAnimation.Skeleton.FindSlot("f0_layer1");
        rageShadowSlot = rageAnimation.Skeleton.FindSlot("f0_layer0");

        // Make the dash trail look the right layer
        dashTrail.sortingLayerName = "Default";
        dashTrail.sortingOrder = 1;

        //Randomize AI skin equip
        randomSkinId = UnityEngine.Random.Range(0, 210);
        if (randomSkinId <= 12) {
            randomSkinId = 0;
            isSkinEquipped = false;
        }
        else if (randomSkinId > 12 && randomSkinId <= 30) {
            randomSkinId = 1;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 30 && randomSkinId <= 50) {
            randomSkinId = 2;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 50 && randomSkinId <= 65) {
            randomSkinId = 3;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 65 && randomSkinId <= 80) {
            randomSkinId = 4;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 80 && randomSkinId <= 90) {
            randomSkinId = 5;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 90 && randomSkinId <= 100) {
            randomSkinId = 6;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 100 && randomSkinId <= 115) {
            randomSkinId = 7;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 115 && randomSkinId <= 130) {
            randomSkinId = 8;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 130 && randomSkinId <= 142) {
            randomSkinId = 9;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 142 && randomSkinId <= 155) {
            randomSkinId = 10;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 155 && randomSkinId <= 165) {
            randomSkinId = 11;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 165 && randomSkinId <= 175) {
            randomSkinId = 12;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 175 && randomSkinId <= 187) {
            randomSkinId = 13;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 187 && randomSkinId <= 200) {
            randomSkinId = 14;
            isSkinEquipped = true;
        }
        else if (randomSkinId > 200) {
            randomSkinId = 15;
            isSkinEquipped = true;
        }
    }

    /*
    This must be triggered when the gameObject is enabled.
    Resets values of the ninja and give it random color for AI and distinct color for the player.
    For AI ninjas get the first axe
    For AI, the color picked, the spine model random color chosen and ninja is spawned a little bit away from everyone which is an issue of the pooling. 
    */
    public void OnEnable() {
        if (isFirstEnablePassed || pController != null) {
            resetValues();
            if (pController == null){

                //AI FAKE ID
                if (isSkinEquipped == false){
                    tempId = UnityEngine.Random.Range(0, GameManager.Instance.colorList.Count);
                    ninjaColor = GameManager.Instance.colorList[tempId];
                    ninjaShadowColor = GameManager.Instance.ColorListShadow[tempId];
                } 
                else {

                    ninjaColor = GameManager.Instance.skinColorList[randomSkinId];
                    ninjaShadowColor = GameManager.Instance.skinColorListShadow[randomSkinId];
                }

                bodyAnimation.Skeleton.SetSkin(randomSkinId.ToString());
                bodyAnimation.Skeleton.SetSlotsToSetupPose();
                if (UnityEngine.Random.Range(0, 10) <= 3){
                    gainScore(UnityEngine.Random.Range(4, 20), false, false, false);
                        if (score >= 500){
                            isBigAI = true;
                            gainScore(UnityEngine.Random.Range(10f, 20f), true, false, false);
                        }
                }

                //Spawn it in away from the player
                if (GameManager.Instance.player.gameObject.activeSelf){
                    newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position+10f, GameManager.Instance.max_x_position-10f);
                    newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position+10f, GameManager.Instance.max_y_position-10f);
                    while (Mathf.Abs(GameManager.Instance.player.transform.position.x - newPosition.x) < 15f && Mathf.Abs(GameManager.Instance.player.transform.position.y - newPosition.y) < 15f){
                        newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position+10f, GameManager.Instance.max_x_position-10f);
                        newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position+10f, GameManager.Instance.max_y_position-10f);
                    }
                }
                else {
                    newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position+10f, GameManager.Instance.max_x_position-10f);
                    newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position+10f, GameManager.Instance.max_y_position-10f);
                }
                transform.position = newPosition;
            }
            else {
                
                //Make player stand out from the ordinary
                if (PlayerPrefs.GetInt("EquippedSkinId", 0) == 0){
                    ninjaColor = GameManager.Instance.getSelectedNinjaColor(PlayerPrefs.GetInt("PlayerColorId"));
                    ninjaShadowColor = GameManager.Instance.getSelectedNinjaShadowColor(PlayerPrefs.GetInt("PlayerColorId"));
                    dashBarGlowColor = ninjaColor;
                    dashBarGlowColor.a = pController.dashBarGlowAlpha;
                    bodyAnimation.Skeleton.SetSkin("0");
                    isSkinEquipped = false;
                }
                else {
                    
                    ninjaColor = GameManager.Instance.skinColorList[PlayerPrefs.GetInt("EquippedSkinId")];
                    ninjaShadowColor = GameManager.Instance.skinColorListShadow[PlayerPrefs.GetInt("EquippedSkinId")];
                    dashBarGlowColor = ninjaColor;
                    dashBarGlowColor.a = pController.dashBarGlowAlpha;
                    bodyAnimation.Skeleton.SetSkin(PlayerPrefs.GetInt("EquippedSkinId").ToString());
                    isSkinEquipped = true;
                }

                // Update the skeleton visuals.
                bodyAnimation.Skeleton.SetSlotsToSetupPose();

                newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);
                tryCount = 0;
                findClosestNinja(newPosition);
                canSpawn = false;
                while (!canSpawn){
                    tryCount++;
                    //Spawn it in away from the players
                    if (dist < 12f){
                        newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                        newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);
                        findClosestNinja(newPosition);
                    }
                    else {
                        canSpawn = true;
                    }
                    //If tried 75 times, set radius to 7 and look for position
                    if (tryCount > 75) {
                        if (dist < 7f){
                            newPosition.x = UnityEngine.Random.Range(GameManager.Instance.min_x_position + 10f, GameManager.Instance.max_x_position - 10f);
                            newPosition.y = UnityEngine.Random.Range(GameManager.Instance.min_y_position + 10f, GameManager.Instance.max_y_position - 10f);
                            findClosestNinja(newPosition);
                        }
                        else {
                            canSpawn = true;
                        }
                    }
                    //If tried 150 times, just drop it in away from the other ninjas
                    if (tryCount > 150) {
                        canSpawn = true;
                    }
                }
                transform.position = newPosition;
                //Despawn the nearby ninjas from the player upon respawning
                for (int i = 0; i < GameManager.Instance.ninjas.Count; i ++){
                    if (gameObject != GameManager.Instance.ninjas[i] && GameManager.Instance.ninjas[i].activeSelf){
                        if (Vector2.Distance(newPosition, GameManager.Instance.ninjas[i].transform.position) < 15f){
                            PoolManager.Instance.Despawn(GameManager.Instance.ninjas[i]);
                        }
                    }
                }
            }
            dashTrail.enabled = false; // Blank screen for trail
            // Init dash trail color
            tempTrailColor = ninjaColor;
            tempTrailColor.a = 0.7f;
            dashTrail.startColor = tempTrailColor;
            tempTrailColor.a = 0f;
            dashTrail.endColor = tempTrailColor;
            //Color spine model

            if(isSkinEquipped == false) {
                headSlot.SetColor(ninjaColor);
                headShadowSlot.SetColor(ninjaShadowColor);
                handSlot.SetColor(ninjaColor);
                handShadowSlot.SetColor(ninjaShadowColor);
            }

            rageSlot.SetColor(ninjaColor);
            rageShadowSlot.SetColor(ninjaShadowColor);


            // Init dash cooldown image
            if (pController != null) {
                pController.dashCooldownImage.color = ninjaColor;
                // Init ragePoint image
                pController.rageBarFillerSprite.color = ninjaColor;
                pController.rageBarDudeHead.color = ninjaColor;
                pController.rageBarDudeShadow.color = ninjaShadowColor;
                pController.rageBarFlame.SetColor(ninjaColor);
                pController.rageBarFlameShadow.SetColor(ninjaShadowColor);
            }
            //Fade the player name
            fadePlayerName(false, 0f);
            bodyAnimation.timeScale = 1f; //Make the ninja animation properly working
            bodyAnimation.state.SetAnimation(0, "run_withAxe", true); //set run as default
            if (!isBigAI) {
                if (pController == null || (pController != null && !pController.isStartingFromLastLevel)) {
                    getFirstAxe();
                }
            }

            StartCoroutine(coroutineStarter(UnityEngine.Random.Range(0f, 2f)));
            removeNonAttachedAxes();
        }
        isFirstEnablePassed = true;
    }

    void Update() {
        if (!isDead) {

            //Getting the variables from the behaviour control scripts
            if (pController != null) {
                direction = pController.lastDirection;
                velocity = pController.velocity;
            } else {
                direction = brain.lastDirection;
                velocity = brain.velocity;
                //AI rage point control
                if (!isRaging) {
                    if (aiRagePoint > 0f) {
                        aiRagePoint -= Time.deltaTime * 0.5f;
                    }
                    else if (aiRagePoint != 0f) { aiRagePoint = 0f; }
                }
            }
            

            //Body animation state controller
            if (rgbd.velocity != Vector2.zero && isDashing == false && isRaging == false) {
                if (bodyAnimation != null){
                    if (bodyAnimation.timeScale != 1f) bodyAnimation.timeScale = 1f;
                }
            }
            //Set body animation to idle
            else if (isThrowing == false && isRaging == false){
                if (bodyAnimation != null) {
                    if (bodyAnimation.timeScale != 0f) bodyAnimation.timeScale = 0f;
                }
            }
            if (isThrowing == false && isDashing == false && isRaging == false) {
                //Set the walk animation when moving
                if (velocity != Vector2.zero) {
                    if (ownedAxes.Count > 0) {
                        if (bodyAnimation.AnimationName != "run_withAxe") {
                            bodyAnimation.timeScale = 1f;
                            bodyAnimation.state.SetAnimation(trackIndex: 0, animationName: "run_withAxe", loop: true);
                        }
                    } 
                    else if (bodyAnimation.AnimationName != "run_withoutAxe") {
                            bodyAnimation.timeScale = 1f;
                            bodyAnimation.state.SetAnimation(trackIndex: 0, animationName: "run_withoutAxe", loop: true);
                    }
                }
                else if (bodyAnimation.AnimationName == "run_withoutAxe" || bodyAnimation.AnimationName == "run_withAxe" ) {
                    bodyAnimation.timeScale = 0f;
                    bodyAnimation.AnimationName = string.Empty; // Just a way to get reset the anim
                }
            }

            if (ownedAxes.Count > 0 && tempLineUpList.Count > 0) {
                for (int i = 0; i < ownedAxes.Count; i++) {
                    if (ownedAxes[i].transform.localEulerAngles != tempLineupRotationList[i]) {
                        ownedAxes[i].transform.localEulerAngles = tempLineupRotationList[i];
                    }
                    if ((Vector2)ownedAxes[i].transform.localPosition != tempLineUpList[i]) {
                        ownedAxes[i].transform.localPosition = tempLineUpList[i];
                    }
                }
            }

            //Just for safety
            if (ownedAxes.Count < axesParent.childCount) {
                removeNonAttachedAxes();
            }

            //Stop the ninja from throwing
            if (isThrowing && bodyAnimation.state.GetCurrent(0).AnimationTime >= bodyAnimation.state.GetCurrent(0).AnimationEnd) {
                isThrowing = false;
            }

            //Keep track of the dash cooldown
            if (canDash == false) {
                dashCooldownTimer -= Time.deltaTime;
                if (pController != null) {
                    pController.dashCooldownImage.fillAmount = (initialDashCooldown - dashCooldownTimer) / initialDashCooldown;
                }
                if (dashCooldownTimer <= 0f) {
                    canDash = true;
                    if (pController != null) {
                        pController.activateDash();
                    }
                    dashCooldownTimer = initialDashCooldown;
                }
            }

            //Level up glow effect
            if (isGlowing) {
                if (tempGlowColor.a > 0f) {
                    if (tempGlowColor.a > 0.75f) {
                        tempGlowColor.a -= Time.deltaTime * 0.35f;
                    }
                    else {
                        tempGlowColor.a -= Time.deltaTime * 0.8f;
                    }
                }
                glowSprite.color = tempGlowColor;
                if (tempGlowColor.a <= 0f) {
                    isGlowing = false;
                    glowSprite.gameObject.SetActive(false);
                }
            }
        }
    }

    //Finds the distance to the closest ninja from the given position
    private void findClosestNinja(Vector2 tempPosition){
        if (GameManager.Instance.ninjas.Count > 0){
            dist = Vector2.Distance(GameManager.Instance.ninjas[0].transform.position, tempPosition);
            for (int i = 1; i < GameManager.Instance.ninjas.Count; i++){
                if (Vector2.Distance(GameManager.Instance.ninjas[i].transform.position, tempPosition) < dist){
                    dist = Vector2.Distance(GameManager.Instance.ninjas[i].transform.position, tempPosition);
                    closestNinjaToSpawn = GameManager.Instance.ninjas[i].transform;
                }
            }
            
            if (closestNinjaToSpawn == null){
                closestNinjaToSpawn = GameManager.Instance.ninjas[0].transform;
            }
        }
    }

    //Starts the routines related to positions and people, which run every 100ms. Better than Update() in terms of runtime performance
    IEnumerator coroutineStarter(float time){
        yield return new WaitForSeconds(time);
        StartCoroutine(updatePositionRoutine());
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(getNearestNinja());
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(getNearestAxe());
    }
    IEnumerator updatePositionRoutine() {
        while (true) {
            yield return new WaitForSeconds(0.1f);
            AIManager.Instance.updatePosition(transform);
        }
    }
    IEnumerator getNearestNinja() {
        while (true) {
            yield return new WaitForSeconds(0.1f);
            if (pController == null) {
                if (PlayerController.Instance != null && PlayerController.Instance.gameObject.activeSelf && PlayerController.Instance.playerNinja.isDead == false && Vector2.Distance(PlayerController.Instance.transform.position, transform.position) <= 15f) {
                    this.nearestNinja = PlayerController.Instance.transform;
                    if (ownedAxes.Count > 0) {
                        brain.state = Brain.AIState.Targetting;
                    }
                    else if (brain.state != Brain.AIState.Farming) { brain.state = Brain.AIState.Idle; }
                }
                else {
                    if (playerTargetter && PlayerController.Instance != null && PlayerController.Instance.gameObject.activeSelf) {
                        this.nearestNinja = PlayerController.Instance.transform;
                    }
                    else {
                        nearestNinja = AIManager.Instance.requestClosestNinja(gameObject);
                    }
                    if (nearestNinja != null) {
                        if (nearestNinja.gameObject.activeSelf) {
                            if (Vector2.Distance(nearestNinja.position, transform.position) < 15f) {
                                if (ownedAxes.Count > 0) {
                                    brain.state = Brain.AIState.Targetting;
                                }
                                else if (brain.state != Brain.AIState.Farming) { brain.state = Brain.AIState.Idle; }
                            }
                            else if (brain.state != Brain.AIState.Farming) { brain.state = Brain.AIState.Idle; }
                        } else if (brain.state != Brain.AIState.Farming) { brain.state = Brain.AIState.Idle; }
                    }
                    else if (brain.state != Brain.AIState.Farming) { brain.state = Brain.AIState.Idle; }
                }
            }
        }
    }
    IEnumerator getNearestAxe() {
        while (pController == null) {
            yield return new WaitForSeconds(1.25f);
            if (ownedAxes.Count < slotCount) {
                if (brain.state != Brain.AIState.Targetting) {
                    nearestAxe = AIManager.Instance.requestClosestAxe(gameObject);
                    if (nearestAxe != null) {
                        axeDirection = nearestAxe.position - transform.position;
                        if (Vector2.Distance(nearestAxe.position, transform.position) < 20f) {
                            brain.state = Brain.AIState.Farming;
                            brain.RunToPieces(axeDirection);
                        }
                        else if (brain.state != Brain.AIState.Targetting) {
                            brain.state = Brain.AIState.Idle;
                        }
                    }
                }
            }
            else if (brain.state != Brain.AIState.Targetting) { brain.state = Brain.AIState.Idle; }
        }
    }


    /*
    Called from game manager when instantiating to set a random name to the ninja
    */
    public void SetName(string ninjaName) {
        this.name = ninjaName;
        playerName.text = ninjaName;
    }


    /*
    Resets the values of the ninja when its re-enabled, so it acts like a new ninja
    */
    private void resetValues() {

        score = 0;
        slotCount = 1;
        level = 1;
        levelProgress = 0f;
        rageTimer = GameManager.Instance.initialRageCooldown;
        targetLevelProgress = GameManager.Instance.levelTargetProgresses[0]; 
        isDead = false;
        canDash = true;
        isDashing = false;
        isRaging = false;
        isThrowing = false;
        isBigAI = false;
        isLevelingUp = false;
        levelUpExtraProgress = 0f;
        rgbd.velocity = Vector2.zero;
        dashCooldownTimer = initialDashCooldown;
        movementSpeed = GameManager.Instance.initialMoveSpeed;
        transform.localScale = Vector3.one;
        bodyCollider.gameObject.SetActive(true);
        bodyCollider.enabled = true; 
        rageAnimObject.SetActive(false);
        axesParent.gameObject.SetActive(true);
        headSlot.A = 1f;
        headShadowSlot.A = 1f;
        eyesSlot.A = 1f;
        strokeSlot.A = 1f;
        isGlowing = false;
        glowSprite.gameObject.SetActive(false);
        ownedAxes.Clear();
        tempLineUpList.Clear();
        tempLineupRotationList.Clear();
        if (axesParent.childCount != 0) {
            for (int i = 0; i < axesParent.childCount; i++) {
                PoolManager.Instance.returnObjectToPool("Axe", axesParent.GetChild(i).gameObject);
            }
        }
    }

    //Strictly spawn the firstAxe
    private void getFirstAxe() {
        if (axesParent.childCount == 0) {
            tempAxe = PoolManager.Instance.Spawn("Axe", Vector3.zero, Quaternion.identity);
            ownedAxes.Add(tempAxe.GetComponent<Axe>());
            ownedAxes[0].equipToNinja(this);
            tempAxe.transform.eulerAngles = oneAxedLineUpRotations[0];
            tempAxe.transform.localPosition = oneAxedLineUp[0];
            for(int i = 0; i < oneAxedLineUp.Count; i++) {
                tempLineUpList.Add(oneAxedLineUp[i]); //Just for proper Count of the lists when lined up
                tempLineupRotationList.Add(oneAxedLineUpRotations[i]);
            }    
        }
    }

    //Called from GameManager, when a new ninja is spawned full its axes when its level is set
    public void fullYourAxeSlots() {
        for (int i = 0; i < this.slotCount; i++) {
            tempAxe = PoolManager.Instance.Spawn("Axe", Vector3.zero, Quaternion.identity);
            tempAxe.GetComponent<Axe>().equipToNinja(this);
            getAxeFromGround(tempAxe.GetComponent<Axe>());
        }
    }

    //Called from level up function - to get one axe, when ninja's level is varying
    private void getLevelUpAxe() {
        tempAxe = PoolManager.Instance.Spawn("Axe", Vector3.zero, Quaternion.identity);
        tempAxe.GetComponent<Axe>().equipToNinja(this);
        getAxeFromGround(tempAxe.GetComponent<Axe>());
    }

    //Only for safety precaution, makes axes go back to the position
    public void removeNonAttachedAxes() {
        for (int i = 0; i < axesParent.childCount; i++) {
            if (!ownedAxes.Contains(axesParent.GetChild(i).GetComponent<Axe>())) {
                PoolManager.Instance.returnObjectToPool("Axe", axesParent.GetChild(i).gameObject);
            }
        }
    }

    /*
    This function is for the Ninja picks axe from the ground. Complementery with the get axe function from the ownedAxes
    also the parent of the axes is changed.
    Finally axes are lined up to the inner bullseye position
    */
    public void getAxeFromGround(Axe theAxe) {
        ownedAxes.Add(theAxe);
        lineUpAxes();
        if (pController != null) {
            pController.updateAxeSlots();

            // Check if there is no axe are left
            if (!pController.shootButton.enabled) {
                pController.shootButtonImage.color = Color.white;
                pController.shootButton.enabled = true;
            }
        }
    }


    /*
    Called from player controller and brain script of AI ninja. Throw the owned axe if capacity of ninja is not exceeded
    */
    public void throwAxe() {
        if (isDashing == false && isRaging == false && isDead == false && ownedAxes.Count > 0) {
            isThrowing = true;
            bodyAnimation.timeScale = 1f;
            if (ownedAxes.Count > 1) {
                bodyAnimation.state.SetAnimation(trackIndex: 0, animationName: "throw_withReload", loop: false);
            }
            else {
                bodyAnimation.state.SetAnimation(trackIndex: 0, animationName: "throw_withoutReload", loop: false);
            }
            ownedAxes[0].transform.localEulerAngles = throwRotation;
            ownedAxes[0].throwAxe(throwPosition, direction);          
            ownedAxes.Remove(ownedAxes[0]);
            lineUpAxes();

            if (pController != null) {

                pController.updateAxeSlots();
                pController.getRagePoint(0.9f);
                if (ownedAxes.Count == 0) {
                    pController.shootButtonImage.color = pController.lowAlphaWhite;
                    pController.shootButton.enabled = false;
                }
            }
            else {
                //For AI ninja rage point
                aiRagePoint += 1;
            }
            bodyCollider.enabled = false;
            bodyCollider.enabled = true;
        }
    }


    /*
    Called from player controller and brain script of AI ninja.
    If ninja is not dashing, performs a dash by adding boosting the velocity and triggering the coroutines of noDash and dashTrailRoute().
    */
    public void dash() {
        if (isDead == false && canDash) {
            isDashing = true;
            canDash = false;
            dashCooldownTimer = initialDashCooldown;
            dashTrail.enabled = true;
            if (pController != null) {
                pController.disableDashButton();
            }
            StartCoroutine(ninjaDasher());
        }
    }
    IEnumerator ninjaDasher() {
        rgbd.AddForce(direction * 2500f);
        yield return new WaitForSeconds(0.1f);
        isDashing = false;
        rgbd.velocity = Vector2.zero;
        yield return new WaitForSeconds(0.3f);
        dashTrail.enabled = false;
    }

    /*
    Called from AI ninja and player ninja. Enters the rage mode of the ninja, Ninja is trigger to continously throw axes until rage timer is off.
    */
    public void rage() {
        isRaging = true;
        rageTimer = GameManager.Instance.initialRageCooldown; //rage duration
        //TURNING SPINE MODEL INVISIBLE
        headSlot.A = 0f;
        headShadowSlot.A = 0f;
        eyesSlot.A = 0f;
        strokeSlot.A = 0f;
        axesParent.gameObject.SetActive(false);
        rageAnimObject.SetActive(true);
        bodyAnimation.timeScale = 1.5f;
        movementSpeed *= 1.25f;
        bodyAnimation.state.SetAnimation(trackIndex: 0, animationName: "throw_withReload", loop: true);
        StartCoroutine(rager());
    }
    IEnumerator rager() {
        rageFlag = false;
        while (isRaging == true && isDead == false) {
            rageTimer -= Time.deltaTime;

            //Rage bar updater
            if (pController != null) {
                pController.ragePoint = rageTimer / GameManager.Instance.initialRageCooldown * pController.targetRagePoint;
            }
            yield return new WaitForSeconds(Time.deltaTime);

            if (bodyAnimation.state.GetCurrent(0).AnimationTime <= 0.1f && rageFlag == false) {
                StartCoroutine(rageFlagger());
                tempRageAxe = PoolManager.Instance.Spawn("Axe", Vector3.zero, Quaternion.identity);
                tempRageAxe.GetComponent<Axe>().setAsRageAxe(this);
                tempRageAxe.transform.localEulerAngles = throwRotation; 
                tempRageAxe.GetComponent<Axe>().throwAxe(throwPosition, direction);
            }


            //End the rage mode when the timer is off
            if (rageTimer <= 0f) {
                isRaging = false;
                isThrowing = false;
                axesParent.gameObject.SetActive(true);
                rageAnimObject.SetActive(false);
                //NORMALIZING SPINE MODEL
                headSlot.A = 1f;
                headShadowSlot.A = 1f;
                eyesSlot.A = 1f;
                strokeSlot.A = 1f;
                bodyAnimation.timeScale = 1f;
                movementSpeed *= 0.8f;
                if (pController != null) {
                    pController.stopRage();
                }
                if (ownedAxes.Count == 0) {
                    getLevelUpAxe();
                }
            }
        }
    }
    IEnumerator rageFlagger() {
        rageFlag = true;
        yield return new WaitForSeconds(0.25f);
        rageFlag = false;
    }

    /*
    Called from axe and inside the gainScore function to give the axe ordering to the ninja owned axes
    */
    private void lineUpAxes() {
        tempLineUpList.Clear(); //Rehash the list
        tempLineupRotationList.Clear();
        if (ownedAxes.Count == 1) {
            ownedAxes[0].transform.localEulerAngles = oneAxedLineUpRotations[0];
            ownedAxes[0].transform.localPosition = oneAxedLineUp[0];
            for (int i = 0; i < oneAxedLineUp.Count; i++) {
                tempLineUpList.Add(oneAxedLineUp[i]); //Just for proper Count of the lists when lined up
                tempLineupRotationList.Add(oneAxedLineUpRotations[i]);
            }  
        }
        else if (ownedAxes.Count == 2) {
            for (int i = 0; i <  ownedAxes.Count; i++) {
                ownedAxes[i].transform.localEulerAngles = twoAxedLineupRotations[i];
                ownedAxes[i].transform.localPosition = twoAxedLineup[i];
            }
            for (int i = 0; i < twoAxedLineup.Count; i++) {
                tempLineUpList.Add(twoAxedLineup[i]); //Just for proper Count of the lists when lined up
                tempLineupRotationList.Add(twoAxedLineupRotations[i]);
            }  
        }
        else if (ownedAxes.Count == 3) {
            for (int i = 0; i <  ownedAxes.Count; i++) {
                ownedAxes[i].transform.localEulerAngles = threeAxedLineupRotations[i];
                ownedAxes[i].transform.localPosition = threeAxedLineup[i];
            }
            for (int i = 0; i < threeAxedLineup.Count; i++) {
                tempLineUpList.Add(threeAxedLineup[i]); //Just for proper Count of the lists when lined up
                tempLineupRotationList.Add(threeAxedLineupRotations[i]);
            }  
        }
        else if (ownedAxes.Count == 4) {
            for (int i = 0; i <  ownedAxes.Count; i++) {
                ownedAxes[i].transform.localEulerAngles = fourAxedLineupRotations[i];
                ownedAxes[i].transform.localPosition = fourAxedLineup[i];
            }
            for (int i = 0; i < fourAxedLineup.Count; i++) {
                tempLineUpList.Add(fourAxedLineup[i]); //Just for proper Count of the lists when lined up
                tempLineupRotationList.Add(fourAxedLineupRotations[i]);
            }  
        }
        else if (ownedAxes.Count == 5) {
            for (int i = 0; i <  ownedAxes.Count; i++) {
                ownedAxes[i].transform.localEulerAngles = fiveAxedLineupRotations[i];
                ownedAxes[i].transform.localPosition = fiveAxedLineup[i];
            }
            for (int i = 0; i < fiveAxedLineup.Count; i++) {
                tempLineUpList.Add(fiveAxedLineup[i]); //Just for proper Count of the lists when lined up
                tempLineupRotationList.Add(fiveAxedLineupRotations[i]);
            }  
        }
        else if (ownedAxes.Count == 6) {
            for (int i = 0; i <  ownedAxes.Count; i++) {
                ownedAxes[i].transform.localEulerAngles = sixAxedLineupRotations[i];
                ownedAxes[i].transform.localPosition = sixAxedLineup[i];
            }
            for (int i = 0; i < sixAxedLineup.Count; i++) {
                tempLineUpList.Add(sixAxedLineup[i]); //Just for proper Count of the lists when lined up
                tempLineupRotationList.Add(sixAxedLineupRotations[i]);
            }  
        }
    }




    /*
    Called from the killed ninjas for giving their level as score to killed
    For the player ninja else its the AI
    */
    public void gainScore(float enemyLevel, bool isFirstGain, bool killScore, bool isGainingLevelupAxe) {
        score += (int)(enemyLevel * 50f);
        if (level != GameManager.Instance.maxLevel) {
            if (pController == null) {
                levelProgress += enemyLevel;
                if (levelProgress >= targetLevelProgress) {
                    levelUp(levelProgress - targetLevelProgress, isGainingLevelupAxe);

                    if (!isFirstGain) {
                        tempGlowColor = Color.white;
                        isGlowing = true;
                        glowSprite.gameObject.SetActive(true);
                    }
                }
                if (isFirstGain) {
                    fullYourAxeSlots();
                }
            } else {
                if (isLevelingUp) {
                    levelUpExtraProgress += enemyLevel;
                }
                else if ((levelProgress + enemyLevel) >= targetLevelProgress){
                    playerLevelUp(levelProgress + enemyLevel);
                    if (!isFirstGain) {
                        tempGlowColor = Color.white;
                        isGlowing = true;
                        glowSprite.gameObject.SetActive(true);
                    }
                }
                else {
                    StartCoroutine(playerLevelProgressTween(levelProgress + enemyLevel, false, 0f));
                }

            }
        }

        if (pController != null) {
            if (!isFirstGain && killScore) {
                //Player rage point is updated here
                if (isRaging == false){
                    pController.getRagePoint(2.5f);
                }
                //Texting info to player screen
                if (glowSprite.gameObject.activeSelf == false) {
                    pController.getInfoText("+ " + (enemyLevel * 10f) + " 经验");
                }
                GameManager.Instance.playerKillCount++;
                PlayerPrefs.SetInt("KillProgressCount", PlayerPrefs.GetInt("KillProgressCount") + 1);
            }
            GameManager.Instance.playerScore = score;
        }
        else {
            if (!isFirstGain && killScore) {
                if (isRaging == false){
                    aiRagePoint += 4;
                }
                //AI ragepoint
                if (aiRagePoint >= 10f) {
                    aiRagePoint = 0f;
                    rage();
                }
            }
        }
    }

    /*
    This is the function that AI ninjas will call for leveling up. Same for the player in the coroutine alongside with the animation
    */
    private void levelUp(float extraPoint, bool gainLevelUpAxe) {
        tempScale = transform.localScale;
        tempScale.x = transform.localScale.x * 1.065f;
        tempScale.y = transform.localScale.y * 1.065f;
        transform.localScale = tempScale;
        movementSpeed *= 0.95f;
        if (this.slotCount < GameManager.Instance.maxLevel) {
            this.slotCount += 1;
            if (gainLevelUpAxe) {
                getLevelUpAxe();
            }
        }
        bodyCollider.enabled = false;
        bodyCollider.enabled = true;
        if (pController == null) {
            level += 1;
            targetLevelProgress = GameManager.Instance.levelTargetProgresses[level - 1];
            if (level < GameManager.Instance.maxLevel) {
                levelProgress = extraPoint;
                if (levelProgress >= targetLevelProgress) {
                    levelUp(levelProgress - targetLevelProgress, gainLevelUpAxe);
                }
            }
            else {
                levelProgress = 0f;
            }
        }
    }

    /*
    This function triggers when ninja lost connection
    
    Set the object false 
    */
    public void ConnectionLost() {
        //if the connection is lost and player is killed first, dont do this stuff
        if (isDead == false){
            //Stop the ninja 
            isDead = true;
            bodyAnimation.timeScale = .0f;
            movementSpeed = 0f;
            rgbd.velocity = Vector2.zero;
            bodyCollider.enabled = false;
            bodyCollider.gameObject.SetActive(false);
            //Turn off the glow
            isGlowing = false;
            glowSprite.gameObject.SetActive(false);

            gameObject.SetActive(false);
        }
    }

    /*
    This function triggers when ninja dies
    */
    public void die(string killerName) {
        isDead = true;
        bodyAnimation.timeScale = .0f;
        movementSpeed = 0f;
        rgbd.velocity = Vector2.zero;
        bodyCollider.enabled = false;
        bodyCollider.gameObject.SetActive(false);
        //Turn off the glow
        isGlowing = false;
        glowSprite.gameObject.SetActive(false);
        StartCoroutine(dieEffectCoroutine(killerName));
        fadePlayerName(true, 1f);
    }
    IEnumerator dieEffectCoroutine(string killer) {
        if (pController != null) {
            if (killer.Length > 14) {
                pController.deadText.text = "被" + killer.Substring(0, 14) + "击败";
            }
            else {
                pController.deadText.text = "被" + killer + "击败";
            }
            pController.deadText.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
        }
        if (axesParent.childCount != 0) {
            for (int i = 0; i < axesParent.childCount; i++) {
                PoolManager.Instance.returnObjectToPool("Axe", axesParent.GetChild(i).gameObject);
            }
        }
        yield return new WaitForSeconds(0.3f);
        if (pController != null) { 
            pController.previousLevel = level;
            StartCoroutine(GameManager.Instance.getDeadSceneCoroutine());
        }
        else {
            PoolManager.Instance.Despawn(gameObject);
        }        
    }

    private void fadePlayerName(bool fadeOut, float time) {
        if (fadeOut) {
            StartCoroutine(fadeOutCoroutine(time));
        }
        else {
            playerName.color = nameColor;
        }
    }
    IEnumerator fadeOutCoroutine(float time) {
        tempNameColor = Color.white;
        while (time > 0f) {
            time -= Time.deltaTime;
            tempNameColor.a -= Time.deltaTime;
            playerName.color = tempNameColor;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    //Same as AI levelup function just extended for the player with updating the HUD of the player
    private IEnumerator playerLevelProgressTween(float targetProgress, bool isLevelingUp, float extraProgress) {
        if (isLevelingUp) {
            while (levelProgress < targetLevelProgress) {
                levelProgress += Time.deltaTime * 3.5f;
                yield return new WaitForSeconds(Time.deltaTime * 0.5f);
                pController.levelProgressBar.fillAmount = levelProgress / targetLevelProgress;
            }
        }
        else {
            while (levelProgress < targetProgress) {
                levelProgress += Time.deltaTime * 2f;
                yield return new WaitForSeconds(Time.deltaTime * 0.5f);
                pController.levelProgressBar.fillAmount = levelProgress / targetLevelProgress;
            }
            yield break;
        }
        levelProgress = 0f;
        level += 1;
        this.isLevelingUp = false;
        extraProgress += levelUpExtraProgress;
        levelUpExtraProgress = 0f;
        if (level < GameManager.Instance.maxLevel) {
            pController.levelText.text = "Level  " + level;
            targetLevelProgress = GameManager.Instance.levelTargetProgresses[level - 1];
            if (extraProgress < levelProgress) {
                while (levelProgress < extraProgress) {
                    levelProgress += Time.deltaTime * 3f;
                    yield return new WaitForSeconds(Time.deltaTime * 0.5f);
                    pController.levelProgressBar.fillAmount = levelProgress / targetLevelProgress;
                }
            }
            else {
                while (levelProgress < extraProgress) {
                    levelProgress += Time.deltaTime * 5f;
                    yield return new WaitForSeconds(Time.deltaTime * 0.4f);
                    pController.levelProgressBar.fillAmount = levelProgress / targetLevelProgress;
                }
            }
            if (levelProgress >= targetLevelProgress) {
                playerLevelUp(levelProgress);
            }
        }
        else {
            pController.levelText.text = "最高等级";
            levelProgress = 0f;
            pController.levelProgressBar.fillAmount = 0f;
        };
    }
    IEnumerator playerLevelUpTexter() {
        pController.getInfoText("升级");
        yield return new WaitForSeconds(0.75f);
        pController.getInfoText("+1 插槽");
    }


    /*
    This is the levelup function for the player, which triggers the player level up events
    */
    private void playerLevelUp(float totalLevelProgress) {
        isLevelingUp = true;
        transform.DOScale(transform.localScale.x * 1.065f, 1.25f).SetEase(Ease.OutBounce);
        movementSpeed *= 0.95f;
        pController.gameCamera.orthographicSize = pController.gameCamera.orthographicSize * 1.055f;
        this.slotCount += 1;
        pController.targetRagePoint *= 1.2f;
        getLevelUpAxe();
        pController.updateAxeSlots();
        bodyCollider.enabled = false;
        bodyCollider.enabled = true;
        StartCoroutine(playerLevelUpTexter());

        
        StartCoroutine(playerLevelProgressTween(totalLevelProgress, true, (totalLevelProgress - targetLevelProgress)));
    }

    // Takes divify direction whic is ninjas movement direction when dead
    // Spawns level + 2 cube pieces then divide direction to those pcs 
    public void divideIntoPieces(Vector3 divideDirection){
        numberOfPieces = level + 2; // Calculation for number of pieces

        pieceList = new GameObject[numberOfPieces]; // Refresh the array size as its new
        baseDegree = 100 / (numberOfPieces + 1); // Calculate the base degree
        for(int i = 0; i < numberOfPieces; i ++){ // Spawn cube pieces with the same amount as notc
            pieceList[i] = PoolManager.Instance.Spawn("Piece", new Vector2(transform.position.x, transform.position.y), Quaternion.identity);
            if (pieceList[i] == null) {
                break;
            }
            degree = baseDegree * i; // Calculate degree of the piece
            pieceList[i].GetComponent<SpriteRenderer>().color = ninjaColor; // Then get component and paint it according to the ninjas color
            dragPositionVector = divideDirection; // Calculate the drag position from the divide direction
            dragPositionVector =  Quaternion.Euler(0, 0, degree * Mathf.Pow(-1, i)) *dragPositionVector; // Deviate it with the calculated degree(according to even and odds pcs, like hundres and minus hundreds)
            pieceList[i].GetComponent<Rigidbody2D>().AddForce(dragPositionVector * 400f * UnityEngine.Random.Range(1.5f, 2f)); // Then apply the force as moveing to them but in the deviaited way
        }
    }
}
