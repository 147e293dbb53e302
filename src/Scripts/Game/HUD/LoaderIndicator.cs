/*
 * Animates a loading label by adding 0 to dotNumber dots after loaderText, moving one step each
 * time more than refreshTime has passed.
 */
using UnityEngine;

public class LoaderIndicator : MonoBehaviour {
    public string loaderText = "Loading";
    public int dotNumber = 3;
    public float refreshTime = 0.5f;

    private int _currentDot;
    private float _currentTime;
    private TextMesh _loader;


    private void Awake() {
        _loader = this.gameObject.GetComponent<TextMesh>();
    }

    private void OnDestroy() {
        _loader = null;
    }

    private void Update() {
        if(_loader != null){
            _currentTime += Time.deltaTime;
            if(_currentTime > refreshTime){
                _currentTime = 0;
                // With dotNumber 3 the text goes Loading, Loading., Loading.., Loading..., then
                // back to no dots. Resetting the timer to 0 drops any extra time beyond
                // refreshTime.
                _currentDot = _currentDot >= dotNumber ? 0 : _currentDot + 1;
                string dots = string.Empty;
                for (int i = 0; i < _currentDot; i++){
                    dots += ".";
                }

                _loader.text = loaderText + dots;
            }
        }
    }
}
