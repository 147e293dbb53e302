using UnityEngine;

/// <summary>
/// Keeps the main camera's box inside this object's BoxCollider each LateUpdate, after MapGestures
/// has moved the camera. Needs a BoxCollider on this object and an orthographic main camera.
/// </summary>
public class MapConstrains : MonoBehaviour 
{
    /// <summary>
    /// Если параметр включен, то как только камера выходит за пределы карты, включается "мягкое" вытаскивание камеры (без рывка)
    ///. Если выключено, то когда камера заходит за границу, карты, то её дёргает.
    /// </summary>
    public bool isSoft = true;
    /// <summary>
    /// Время перемещения камеры при "мягком" вытаскивании
    /// </summary>
    public float softTime = 0.25f;
    /// <summary>
    /// Величина "Мягкой границы" относительно основной, больше которой камера не должна заходить за карту. (Это дополнительный) 
    /// "отступ", который можно преодалеть при inerti, но нельзя стопнуть.
    /// </summary>
    public float softMargin = 0.05f;
    /// <summary>
    /// Скрипт обработки жестов, который нужен, чтобы обнулять ускорение в том случае, если камера задевает границу карты
    /// </summary>
    public MapGestures gestures;

    #region Private fields
    // Соотношение ширины к высоте карты в мировом пространстве
    private float _softMarginRatio;
    // Ссылка на ограничивающий карту collider
    private BoxCollider _mapCollider;
    // Ссылка на collider камеры (Что бы хоть как то его создать, если он не был создан)
    private BoxCollider _cameraCollider;
    // Ссылка на трансформ камеры, т. к. она перемещается
    private Transform _cameraTransform;
    #endregion

    #region Mono
    private void Awake()
    {
        // Кэш ссылок
        _mapCollider = gameObject.GetComponent<BoxCollider>();
        _cameraCollider = Camera.mainCamera.GetComponent<BoxCollider>();
        _cameraTransform = Camera.mainCamera.gameObject.transform;
        // Если у камеры коллайдера нету, то её нужно создать
        if(_cameraCollider == null)
        {
            // The camera needs a BoxCollider so its bounds can be compared with the map's.
            _cameraCollider = Camera.mainCamera.gameObject.AddComponent<BoxCollider>();
        }
        // Высчитываем размер коллайдера в мировых еденицах. orthographicSize это зона видимости камеры в высоту
        // А aspect это соотношение ширины к высоте. Если умножить высоту на него, получается ширин камеры. Коллайдер камеры 
        // должен соответствовать размерам камеры
        float cameraHeight = Camera.mainCamera.orthographicSize * 2;
        float cameraAspect = Camera.mainCamera.aspect;
        // Example: orthographicSize 5 and aspect 1.5 give a 15 x 10 box. World bounds are this
        // size times the camera transform's scale, which is why MapGestures.zoom changes
        // localScale together with orthographicSize.
        _cameraCollider.size = new Vector3(cameraHeight*cameraAspect, cameraHeight, 1);
        // Высчитываем соотношение сторон карты, т.к. camera.aspect будет давать неверные значения, т.к. карта в мировом пространстве
        // Может иметь другие размеры. Высчитывается на основе extents, который равен половине размеров коллайдера
        _softMarginRatio = _mapCollider.bounds.extents.y / _mapCollider.bounds.extents.x;
    }

    void LateUpdate() 
    {
        // Кэшируем размеры коллайдеров карты и камеры
        Bounds mapBounds = _mapCollider.bounds;
        Bounds cameraBounds = _cameraCollider.bounds;
        // Высчитываем расстояния между центрами коллайдеров
        float xDistance = cameraBounds.center.x - mapBounds.center.x;
        float yDistance = cameraBounds.center.y - mapBounds.center.y;
        // Высчитываем величину выступа вышедшей за границы камеры
        float xMargin = Mathf.Abs(xDistance) - (mapBounds.extents.x - cameraBounds.extents.x);
        // A positive margin is how far the camera edge sticks out past the map edge on that axis.
        // Example: map extent x 10, camera extent x 4 and a center offset of 7 give 7 - 6 = 1.
        float yMargin = Mathf.Abs(yDistance) - (mapBounds.extents.y - cameraBounds.extents.y);
    
        #region Проверка мягких границ
        if (isSoft)
        {
            // Высчитываем выступ за "мившлую" границу
            float xSoftMargin = Mathf.Abs(xDistance) - (mapBounds.extents.x * (1 + softMargin) - cameraBounds.extents.x);
            // On x the soft band is softMargin of the map's half-width. Dividing by the
            // height/width ratio makes the y band the same width in world units. Example: extents
            // 10 x 5 give ratio 0.5, and with softMargin 0.05 the x band is 10 * 0.05 = 0.5 and
            // the y band is 5 * 0.1 = 0.5.
            float ySoftMargin = Mathf.Abs(yDistance) - (mapBounds.extents.y * (1 + softMargin/_softMarginRatio) - cameraBounds.extents.y);
            // Для того, что бы не допускать остановки на границе, а сначала переводить её в положение "мягкой" границы. Мы сначала
            // высчитвываем расстояние до мягкой границы, стопаем камеру на ней, а после этого, вычитаем это значение из "жесткого"
            hardConstrains(xSoftMargin, ySoftMargin, xDistance>0, yDistance>0);
            // The hard push first snaps the camera back to the soft band, and only what is left is
            // eased out. Continuing the example, the soft margin 7 - 6.5 = 0.5 is removed at once,
            // leaving 0.5 for softConstrains. Margins were measured before the push, so
            // subtracting keeps them in step with the moved camera. Max(0, ...) stops a camera
            // still inside the soft band from enlarging the margin.
            xMargin -= Mathf.Max(0, xSoftMargin);
            yMargin -= Mathf.Max(0, ySoftMargin);
            // Мягко вытягиваем камеру за мягкую границу
            softConstrains(xMargin, yMargin, xDistance > 0, yDistance > 0);
        }
        #endregion
        #region Проверка жестких границ
        else
        {
            // Если "мягкую" границу переключили, тогда просто вызываем "жесткие" ограничения
            hardConstrains(xMargin, yMargin, xDistance > 0, yDistance > 0);
        }
        #endregion
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Центрирование камеры выбранном элементе (позиция должна быть в пределах границ карты)
    /// </summary>
    public void CenterTo(Vector3 newPosition)
    {
        // Only x and y follow the target; the camera's z is kept.
        _cameraTransform.position = calculateCenter(newPosition);
    }
    /// <summary>
    /// Центрирует камеру на элементе используя анимированное перемещение (позиция должна быть в пределах границ карты)
    /// </summary>
    /// <param name='newPosition'>
    /// Новая позиция элемента карты.
    /// </param>
    public void SmoothCenterTo(Vector3 newPosition)
    {
        Vector3 newCameraPosition = calculateCenter(newPosition);
        // Gestures are off during the tween so touches don't fight it. SmoothCenterComplete turns
        // them back on. The constraints still run in LateUpdate while the tween moves the camera.
        gestures.enabled = false;
        // iTween calls SmoothCenterComplete by name on this object when the move ends, so renaming
        // that method leaves gestures disabled.
        iTween.MoveTo(_cameraTransform.gameObject, iTween.Hash("x", newCameraPosition.x, 
                                                               "y", newCameraPosition.y,
                                                               "time", 0.5f,
                                                               "oncomplete", "SmoothCenterComplete",
                                                               "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Вызывается по завершению SmoothCenterTo
    /// </summary>
    public void SmoothCenterComplete()
    {
        gestures.enabled = true;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Метод вызывает "жесткие" ограничения вытаскивания камеры за карту.
    /// Т.е. с помощью этого метода сбрасываем ускорение камеры и вытаскиваем её за границу
    /// </summary>
    /// <param name='xMargin'>
    /// Выступ за границу по оси x.
    /// </param>
    /// <param name='yMargin'>
    /// Выступ за границу по оси y.
    /// </param>
    /// <param name='xDirection'>
    /// Ориентация границы вышедшей за карту по оси x, где true - это правая граница.
    /// </param>
    /// <param name='yDirection'>
    /// Направление ограничения по y где true является верхней границей
    /// </param>
    private void hardConstrains( float xMargin, float yMargin, bool xDirection, bool yDirection )
    {
        // Сначала проверяем не выступила ли камера за пределы карты
        if(xMargin > 0)
        {
            // Сбрасываем горизонтальное ускорение камеры
            gestures.swipeAcceleration.x = 0;
            // Вытягиваем камеру назад за карту
            _cameraTransform.position -= new Vector3(xDirection ? xMargin : -xMargin, 0, 0);
        }
        // Zeroing the acceleration on the axis stops inertia from carrying the camera straight
        // back over the edge next frame. A true direction means the camera center is right of or
        // above the map center, so subtracting the margin moves it inward.
        if(yMargin > 0)
        {
            // Сбрасываем вертикальное ускорение камеры
            gestures.swipeAcceleration.y = 0;
            // Вытягиваем камеру назад за карту
            _cameraTransform.position -= new Vector3(0, yDirection ? yMargin : -yMargin, 0);
        }
    }

    /// <summary>
    /// Метод вызывает "мягкие" ограничения вытаскивания камеры за карту.
    /// Т.е. с помощью этого метода мы при пересечении камеры с границей карты, сбавляет её скорострь, а не просто сбрасываем её и вытаскиваем.
    /// </summary>
    /// <param name='xMargin'>
    /// Выступ за границу по оси x.
    /// </param>
    /// <param name='yMargin'>
    /// Выступ за границу по оси y.
    /// </param>
    /// <param name='xDirection'>
    /// Ориентация границы вышедшей за карту по оси x, где true - это правая граница.
    /// </param>
    /// <param name='yDirection'>
    /// Направление ограничения по y где true является верхней границей
    /// </param>
    private void softConstrains( float xMargin, float yMargin, bool xDirection, bool yDirection )
    {
        // Для того, чтобы исключить выполнение данного метода при корректной позиции камеры, преобразуем отрицательные 
        // значения в нулевые
        xMargin = Mathf.Max(0, xMargin);
        // A negative margin means the camera is inside on that axis. Clamping to zero lets the
        // check below skip the move.
        yMargin = Mathf.Max(0, yMargin);
        // Выполняем Lerp только при заходе на грачицу
        if(xMargin > 0 || yMargin > 0)
        {
            // Получаем текущую и сдвинутую позиции камеры
            Vector3 currentPosition = _cameraTransform.position;
            Vector3 newPosition = new Vector3(currentPosition.x - (xDirection ? xMargin : -xMargin), 
                                              currentPosition.y - (yDirection ? yMargin : -yMargin), 
                                              currentPosition.z);

            // Each frame moves the fraction deltaTime/softTime of the remaining margin. Example:
            // deltaTime 0.02 and softTime 0.25 move 8% of it. Vector3.Lerp clamps t to 1, so a
            // frame longer than softTime snaps fully back.
            _cameraTransform.position = Vector3.Lerp(currentPosition, newPosition, Time.deltaTime/softTime);
        }
    }

    /// <summary>
    /// Позволяет конвертировать позицию помещения в позицию камеры, для того, что бы центрировать камеру на этом объекте.
    /// </summary>
    /// <returns>
    /// Позиция камеры для центровки места размешения на карте.
    /// </returns>
    /// <param name='newPosition'>
    /// Новая позиция размешения.
    /// </param>
    private Vector3 calculateCenter( Vector3 newPosition )
    {
        Vector3 cameraPosition = _cameraTransform.position;
        Vector3 difference = cameraPosition - newPosition;
        // Example: camera (3, 4, -10) and target (1, 2, 0) give (1, 2, -10). The result is the
        // target's x and y with the camera's z.
        return new Vector3(cameraPosition.x - difference.x, cameraPosition.y - difference.y, cameraPosition.z);
    }
    #endregion
}
