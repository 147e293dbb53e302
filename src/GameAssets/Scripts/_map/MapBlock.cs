using UnityEngine;

/// <summary>
/// Switches MapGestures on or off from the first touch each frame. Touching an object on
/// disableLayers turns gestures off, and touching anywhere else turns them back on. With no touches
/// the last state stays.
/// </summary>
public class MapBlock : MonoBehaviour 
{
    /// <summary>
    /// Главный скрипт обрабатывающий жесты на карте
    /// </summary>
    public MapGestures gestures;
    /// <summary>
    /// Слой с объектами которые блокируют обработку жестов на карте. Т.е. если кликнуть на объекте, который находится на слое 
    /// блокировки, то жесты на карте отключаются. Устанавливается в redactor'e
    /// </summary>
    public LayerMask disableLayers;

    #region Private fields
    // Ссылка на камеру
    private Camera _camera;
    #endregion

    #region Mono
    private void Awake()
    {
        // Кэш ссылки на камеру
        _camera = Camera.mainCamera;
    }

    private void OnDestroy()
    {
        _camera = null;
        gestures = null;
    }

    private void Update()
    {
        // Проверка нажатий на экран
        if(Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            // This runs every frame a finger is down, not only on TouchPhase.Began, so the state
            // follows the finger as it slides onto or off blocking objects.
            block = checkTouch(touch.position);
        }
    }
    #endregion

    #region Property
    /// <summary>
    /// Отключение скрипта обработки жестов
    /// </summary>
    private bool block
    {
        set
        {
            // True enables gestures. False disables them and also clears their swipe and pinch
            // state.
            gestures.enabled = value;
            if(!value)
            {
                // Если жесты отключаются, то сбрасывается всёкэшированная информация
                gestures.Reset();
            }
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Метод проверяет на куда мы кликнули
    /// </summary>
    private bool checkTouch( Vector2 touch )
    {
        // Создаём луч от камеры до точки клика
        Ray ray = _camera.ScreenPointToRay(new Vector3(touch.x, touch.y, 0));
        // Проверяем есть ли объекты на пути луча
        if(Physics.Raycast(ray, int.MaxValue, (int)disableLayers))
        {
            // A hit on disableLayers means the touch belongs to that object, so false is returned
            // and gestures are switched off.
            return false;
        }
        return true;
    }
    #endregion
}
