using UnityEngine;

/// <summary>
/// Counter on a HUD text: counts from the old value to the new total.
/// </summary>
public class CounterUpdate : MonoBehaviour {
    public float countTime = 0.5f;

    private float _shown;
    private float _speed;
    private int _total;

    public void counterUpdate(int total, int delta) {
        _shown = total - delta;
        _total = total;
        _speed = Mathf.Abs(delta) / countTime;
        show((int)_shown);
    }

    private void Update() {
        if(_shown != _total){
            _shown = _shown < _total ? Mathf.Min(_shown + _speed * Time.deltaTime, _total) : Mathf.Max(_shown - _speed * Time.deltaTime, _total);
            show((int)_shown);
        }
    }

    private void show(int value) {
        this.gameObject.GetComponent<TextMesh>().text = ConversionUtils.addSeparateCharToValue(value, ",");
    }
}
