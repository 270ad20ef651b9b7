/*
 * Tutorial overlay for levels 1 and 6; it closes at once on any other level. Update pulses the
 * tutorial image between 0.98 and 1.02 scale, one direction per second. Level 1 loops a hand swipe
 * until the popup closes. Level 6 shows a slow swipe and throws a ball, then a fast swipe and a
 * second throw, then closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITutorialPopup : UIScreen {
    [SerializeField] private Image _imgHand;
    [SerializeField] private GameObject _bg;
    [SerializeField] private Image _imgTutorial;

    /// <summary>
    /// Time into the current half of the pulse; reset at every direction swap.
    /// </summary>
    private float duration;
    private const float SCALE_DURATION = 1.0f;

    private bool _isPingPong = true;
    private Vector3 _minScale = new Vector3(0.98f, 0.98f, 1.0f);
    private Vector3 _maxScale = new Vector3(1.02f, 1.02f, 1.0f);

    void OnEnable() {
        _imgHand.enabled = false;
        _bg.SetActive(false);


        if (PlayerInfo.Instance.level == 1) {
            StartCoroutine(tutorialThrow());
        } else if (PlayerInfo.Instance.level == 6) {
            StartCoroutine(tutorialPowerSlow());
        } else {
            closeWithoutSound();
        }
    }

    void Update() {
        duration += Time.deltaTime;

        float percent = duration / SCALE_DURATION;

        if (_isPingPong) {
            _imgTutorial.rectTransform.localScale = Vector3.Lerp(_minScale, _maxScale, percent);
        } else {
            _imgTutorial.rectTransform.localScale = Vector3.Lerp(_maxScale, _minScale, percent);
        }

        // Vector3.Lerp clamps its fraction, so an overshooting frame lands exactly on the end
        // scale before the direction flips.
        if (percent >= 1) {
            _isPingPong = !_isPingPong;
            duration = 0f;
        }
    }

    public override bool backkey() {
        // Returns false on level 1; on other levels it returns true without closing the popup.
        if (PlayerInfo.Instance.level == 1) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Moves the hand from y 100 to 600 over 2 s and repeats until the popup is disabled.
    /// Subtracting 2 s keeps the leftover time, so each loop starts a little way in.
    /// </summary>
    IEnumerator tutorialThrow() {
        float duration = 0f;
        float percent = 0f;

        Vector3 origin = new Vector3(30f, 100f);
        Vector3 destination = new Vector3(30f, 600f);

        _imgHand.enabled = true;

        while (true) {
            duration += Time.deltaTime;
            percent = duration / 2f;

            // 계산한 위치 할당.
            _imgHand.rectTransform.anchoredPosition = Vector3.Lerp(origin, destination, percent);

            // 이동 완료.
            if (percent >= 1f) {
                percent -= 1f;
                duration -= 2f;
            }

            yield return null;
        }
    }

    IEnumerator tutorialPowerSlow() {
        _bg.SetActive(true);

        // A scaled wait, so this delay stalls while timeScale is 0.
        yield return new WaitForSeconds(2f);

        float duration = 0f;
        float percent = 0f;

        Vector3 origin = new Vector3(-70f, 100f);
        Vector3 destination = new Vector3(-70f, 600f);

        _imgHand.rectTransform.anchoredPosition = origin;
        _imgHand.enabled = true;

        yield return new WaitForSeconds(0.5f);

        // Runs until percent passes 1. The clamped Lerp keeps the hand at the destination on the
        // last frame, and it is then set there explicitly.
        while (percent <= 1f) {
            duration += Time.deltaTime;
            percent = duration / 2f;

            // 계산한 위치 할당.
            _imgHand.rectTransform.anchoredPosition = Vector3.Lerp(origin, destination, percent);

            yield return null;
        }

        _imgHand.rectTransform.anchoredPosition = destination;
        _imgHand.enabled = false;

        // Throws the demonstration ball after the slow swipe, then chains to the fast demo.
        Game.Instance.ballManager.throwBall(new Vector3(-0.7f, 0.9f, 12.1f), 2, 1);

        StartCoroutine(tutorialPowerFast());
    }

    IEnumerator tutorialPowerFast() {
        yield return new WaitForSeconds(2.5f);

        float duration = 0f;
        float percent = 0f;

        Vector3 origin = new Vector3(-70f, 100f);
        Vector3 destination = new Vector3(-70f, 600f);

        _imgHand.rectTransform.anchoredPosition = origin;
        _imgHand.enabled = true;

        yield return new WaitForSeconds(0.5f);

        while (percent <= 1f) {
            duration += Time.deltaTime;
            // Same swipe as the slow demo, but over 0.3 s instead of 2 s.
            percent = duration / 0.3f;

            // 계산한 위치 할당.
            _imgHand.rectTransform.anchoredPosition = Vector3.Lerp(origin, destination, percent);

            yield return null;
        }

        _imgHand.rectTransform.anchoredPosition = destination;
        _imgHand.enabled = false;

        Game.Instance.ballManager.throwBall(new Vector3(-0.7f, 0.7f, 12.1f), 3, 5);

        // The popup closes right after the second throw.
        closeWithoutSound();
    }
}
