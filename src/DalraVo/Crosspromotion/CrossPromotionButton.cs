using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DalraVo.Crosspromotion
{
    public class CrossPromotionButton : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private Image appIcon;

        private RectTransform buttonRect;

        private bool loaded;
        private Vector2 startPosition;
        private Vector2 endPosition;

        private readonly WaitForSeconds wfs = new WaitForSeconds(10f);
        private readonly WaitForEndOfFrame wfef = new WaitForEndOfFrame();

        private void Awake()
        {
            buttonRect = (RectTransform)button.transform;
            startPosition = buttonRect.anchoredPosition;
            endPosition = new Vector2(110f, buttonRect.anchoredPosition.y);
        }

        private void OnEnable()
        {
            CrossPromotionHandler.OnCrossPromotionSuccess += CrossPromotionHandler_OnCrossPromotionSuccess;
            Utils.OnSessionCountChanged += OnSessionCountChanged;

            if (CrossPromotionHandler.Instance != null)
            {
                if (CrossPromotionHandler.Instance.IsAdLoaded())
                {
                    if (!CrossPromotionHandler.Instance.IsAdShowed())
                    {
                        buttonRect.anchoredPosition = startPosition;
                        CrossPromotionHandler_OnCrossPromotionSuccess(CrossPromotionHandler.Instance.GetAdTexture());
                    }
                    else
                    {
                        buttonRect.anchoredPosition = endPosition;
                        StartCoroutine(ScaleUpDown());
                    }
                }
                else
                {
                    buttonRect.anchoredPosition = startPosition;
                }
            }
            else
            {
                buttonRect.anchoredPosition = startPosition;
            }
        }

        private void OnDisable()
        {
            CrossPromotionHandler.OnCrossPromotionSuccess -= CrossPromotionHandler_OnCrossPromotionSuccess;
            Utils.OnSessionCountChanged -= OnSessionCountChanged;
        }

        private void Start()
        {
            button.onClick.AddListener(() => CrossPromotionHandler.Instance.ShowStorePage());
        }

        private void CrossPromotionHandler_OnCrossPromotionSuccess(Texture2D resultTexture)
        {
            if (resultTexture != null)
            {
                if (appIcon.sprite != null && appIcon.sprite.texture != null && appIcon.sprite.texture != resultTexture)
                {
                    Destroy(appIcon.sprite.texture);
                }

                if (appIcon.sprite != null)
                {
                    Destroy(appIcon.sprite);
                }

                appIcon.sprite = Sprite.Create(resultTexture, new Rect(0f, 0f, resultTexture.width, resultTexture.height), Vector2.zero);

                StartCoroutine(MoveOverSeconds(endPosition, 0.5f));
                StartCoroutine(ScaleUpDown());
            }
            else
            {
                buttonRect.anchoredPosition = startPosition;
            }
        }

        private void OnSessionCountChanged()
        {
            buttonRect.anchoredPosition = startPosition;

            StopAllCoroutines();
        }

        IEnumerator ScaleUpDown()
        {
            while (true)
            {
                yield return wfs;

                yield return StartCoroutine(ScaleOverSeconds(1.1f, 0.3f));
                yield return StartCoroutine(ScaleOverSeconds(1f, 0.3f));
            }
        }

        IEnumerator ScaleOverSeconds(float end, float seconds)
        {
            float elapsedTime = 0f;
            float startingScale = appIcon.transform.localScale.x;
            float next = 0f;

            while (elapsedTime <= seconds)
            {
                next = Mathf.Lerp(startingScale, end, (elapsedTime / seconds));
                appIcon.transform.localScale = Vector3.one * next;
                elapsedTime += Time.deltaTime;
                yield return wfef;
            }
            appIcon.transform.localScale = Vector3.one * end;
        }

        IEnumerator MoveOverSeconds(Vector2 end, float seconds)
        {
            float elapsedTime = 0f;
            Vector2 startingPos = buttonRect.anchoredPosition;

            while (elapsedTime <= seconds)
            {
                buttonRect.anchoredPosition = Vector2.Lerp(startingPos, end, (elapsedTime / seconds));
                elapsedTime += Time.deltaTime;
                yield return wfef;
            }
            buttonRect.anchoredPosition = end;
        }
    }
}
