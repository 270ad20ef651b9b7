/*
 * Floating score popup. setNum writes "+N" and the font size. Then, over 0.9 s, the text rises 0.4
 * units and fades to transparent, and the object destroys itself.
 */
using UnityEngine;

public class ChallengeScore : MonoBehaviour {
    [SerializeField] private TextMesh _text;

    private Vector3 _originPos = Vector3.zero;
    private Vector3 _movePos = new Vector3(0, 0.4f, 0);

    private float _duration = 0;
    private const float MOVE_DURATION = 0.9f;

    void Start () {
        _originPos = transform.position;
    }

    void Update()
    {
        // Unscaled time keeps the popup moving even when Time.timeScale is changed.
        _duration += Time.unscaledDeltaTime;
        float percent = _duration / MOVE_DURATION;

        transform.position = Vector3.Lerp(_originPos, _originPos + _movePos, percent);

        float alpha = Mathf.Max(0, 1 - percent);
        _text.color = new Color(1, 1, 1, alpha);

        if (percent >= 1)
        {
            Destroy(gameObject);
        }
    }

    public void setNum(int number, int size)
    {
        _text.text = string.Format("+{0}", number);
        _text.fontSize = size;
    }
}
