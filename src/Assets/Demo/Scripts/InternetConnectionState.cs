/*
 * Shows a connection indicator that slides in and back out with LeanTween. Ten seconds after
 * enabling, if InternetConnection.IsAvailable is false, the parent RectTransform tweens to one
 * fixed local position and then, 3.5 seconds after that tween ends, to a second one. Half a second
 * after enabling, a handler is attached to InternetConnection.IsAvailableChanged. On each change
 * it finds the object tagged ConnectionIndicator, shows that object's first child Image only while
 * offline, and plays the same in-then-out slide. OnDisable detaches the handler through the stored
 * delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Assets.Scripts;

namespace Assets.Demo.Scripts
{
    public class InternetConnectionState : MonoBehaviour
    {
        /// <summary>
        /// Awake fills _connImage from the parent and _notConnImage from this object; the change
        /// handler later replaces _notConnImage with the tagged indicator's first child Image.
        /// </summary>
        private Image _connImage, _notConnImage;
        /// <summary>
        /// Keeps the exact delegate added in OnEnable, because an anonymous delegate can only be
        /// removed from the event through the same instance.
        /// </summary>
        private Action<bool> _onAvailableChanged;

        private void Awake()
        {
            _connImage = transform.parent.GetComponent<Image>();
            _notConnImage = GetComponent<Image>();
        }

        void OnEnable()
        {
            // setUseEstimatedTime(true) runs these tweens on real time rather than scaled game
            // time.
            LeanTween.delayedCall(10f, () =>
            {
                if (!InternetConnection.IsAvailable)
                {
                    try
                    {
                        RectTransform rec = transform.parent.GetComponent<RectTransform>();
                        LeanTween.value(rec.gameObject, (value) =>
                        {
                            rec.localPosition = value;
                        }, rec.localPosition, new Vector3(433.6989f, -829.5355f, 0), 0.5f).setUseEstimatedTime(true).setEaseInOutBack().setOnComplete(
                        () =>
                        {
                            LeanTween.value(rec.gameObject, (value) =>
                            {
                                rec.localPosition = value;
                            }, rec.localPosition, new Vector3(433.6989f, -1030.536f, 0), 0.5f).setUseEstimatedTime(true).setEaseInOutBack().setDelay(3.5f);
                        });
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e);
                    }
                }
            });

            LeanTween.delayedCall(0.5f, () =>
          {

              // Subscribes on every OnEnable; OnDisable takes the handler off again.
              InternetConnection.IsAvailableChanged += _onAvailableChanged = delegate (bool available)
              {
                  try
                  {
                      // The tagged object is looked up on every change rather than cached. If no
                      // object has the tag, the lookup gives null, GetComponent throws, and the
                      // catch below logs the exception.
                      RectTransform rec = GameObject.FindGameObjectWithTag("ConnectionIndicator").GetComponent<RectTransform>();
                      _notConnImage = rec.transform.GetChild(0).GetComponent<Image>();
                      // available true disables the offline image; false enables it.
                      _notConnImage.enabled = available ? false : true;
                      LeanTween.value(rec.gameObject, (value) =>
                      {
                          rec.localPosition = value;
                      }, rec.localPosition, new Vector3(433.6989f, -700.5355f, 0), 0.5f).setEaseInOutBack().setOnComplete(
                      () =>
                      {
                          LeanTween.value(rec.gameObject, (value) =>
                          {
                              rec.localPosition = value;
                          }, rec.localPosition, new Vector3(433.6989f, -1030.536f, 0), 0.5f).setEaseInOutBack().setDelay(3.5f).setUseEstimatedTime(true);
                      }).setUseEstimatedTime(true);
                  }

                  catch (Exception e)
                  {
                      Debug.Log(e);
                  }
              };
          });

        }

        void OnDisable()
        {
            InternetConnection.IsAvailableChanged -= _onAvailableChanged;
        }

        // Use this for initialization
        void Start() { }
    }
}
