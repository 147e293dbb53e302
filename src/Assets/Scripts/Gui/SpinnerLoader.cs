/*
 * Shows a loader built from a prefab as a child of this object and spins its "spinner" child every
 * frame while it is visible. The loader is destroyed on Hide or when this component is destroyed.
 * A second Show while the loader is visible does nothing, and neither does a Hide when nothing is
 * shown.
 */
using UnityEngine;

public class SpinnerLoader : MonoBehaviour
{
    public string loaderText = string.Empty;
    public float rotateSpeed = 60f;
    public GameObject loaderPrefab;
    private Transform _spinnerTransform;
    private bool _isShow;
    private GameObject _currentLoader;
    
    private void Awake()
    {
        if (loaderPrefab == null)
        {
            throw new UnityException("Loader object not defined");
        }
    }
    
    private void Update()
    {
        if (_isShow)
        {
            // rotateSpeed is in degrees per second around Z, scaled by frame time; 60 gives a full
            // turn in six seconds.
            _spinnerTransform.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime));
        }
    }
    
    private void OnDestroy()
    {
        loaderPrefab = null;
        if (_currentLoader != null)
        {
            Destroy(_currentLoader);
        }
    }
    
    public void Show()
    {
        if (_currentLoader == null)
        {
            _currentLoader = Instantiate(loaderPrefab) as GameObject;
            _currentLoader.transform.parent = gameObject.transform;
            _currentLoader.transform.localPosition = Vector3.zero;
            // The prefab must have children named "spinner" and "loaderText", and the latter needs
            // a TextMesh.
            _spinnerTransform = _currentLoader.transform.FindChild("spinner");
            _currentLoader.SetActive(true);
            _isShow = true;
            _currentLoader.transform.FindChild("loaderText").GetComponent<TextMesh>().text = loaderText;
        }
    }
    
    public void Hide()
    {
        if (_currentLoader != null)
        {
            _currentLoader.SetActive(false);
            _isShow = false;
            Destroy(_currentLoader);
            // Cleared so that a later Show builds a fresh instance.
            _currentLoader = null;
        }
    }
}
