/*
 * Animates a ninja figure in the colour-select UI. At random intervals it plays the throw
 * animation once, then goes back to the looping run. Meanwhile it tilts back and forth at 10
 * degrees per second between random bounds on either side of zero.
 */
using UnityEngine;
using Spine.Unity;

public class ColorSelectBody : MonoBehaviour
{
    private SkeletonGraphic thisAnimation;
    private float changeTimer;
    private float targetTime;

    private float rotationAmount;

    private bool rotating;
    private bool isIncreasing;

    private Vector3 initialRotation;

    private bool isThrowing;
    private Vector3 tempRotation = Vector3.zero;

    private void Awake()
    {
        thisAnimation = GetComponent<SkeletonGraphic>();
        // Int range, so the first throw comes after 1, 2 or 3 s; later intervals use the float
        // range in Update.
        targetTime = Random.Range(1, 4);
        initialRotation = transform.eulerAngles;
    }

    private void OnEnable()
    {
        rotationAmount = Random.Range(-5, 5);

        // Each enable restarts the sway from the rotation captured in Awake.
        transform.eulerAngles = initialRotation;

        tempRotation = initialRotation;
        if(rotationAmount > transform.eulerAngles.z)
        {
            isIncreasing = true;
        }
        else
        {
            isIncreasing = false;
        }
    }

    private void Update()
    {
        changeTimer += Time.deltaTime;
        if(changeTimer >= targetTime)
        {
            targetTime = Random.Range(1.5f, 4f);
            changeTimer = 0;
            thisAnimation.AnimationState.SetAnimation(0, "throw_withReload", false);
            isThrowing = true;
        }

        // Detects the end of the one-shot throw by comparing track 0's time against its end, then
        // loops the run animation.
        if(isThrowing && thisAnimation.AnimationState.GetCurrent(0).AnimationTime >= thisAnimation.AnimationState.GetCurrent(0).AnimationEnd)
        {
            isThrowing = false;
            thisAnimation.AnimationState.SetAnimation(0, "run_withAxe", true);
        }

        if (isIncreasing)
        {
            tempRotation.z += Time.deltaTime * 10;
            transform.eulerAngles = tempRotation;
            // After rising past the bound, the next lower bound is an int from -5 to -1. After
            // falling, the next upper bound is 0 to 4. This keeps each swing crossing zero.
            if (tempRotation.z >= rotationAmount)
            {
                isIncreasing = false;
                rotationAmount = Random.Range(-5, 0);
            }
        }
        else
        {
            tempRotation.z -= Time.deltaTime * 10;
            transform.eulerAngles = tempRotation;
            if (tempRotation.z <= rotationAmount)
            {
                isIncreasing = true;
                rotationAmount = Random.Range(0, 5);
            }
        }
    }
}
