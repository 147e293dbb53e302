using UnityEngine;

/// <summary>
/// A single-touch drag pans the camera and leaves inertia after release. Two touches zoom the
/// orthographic camera. Needs a collider on this object, whose width limits the zoom.
/// </summary>
public class MapGestures : MonoBehaviour 
{
    /// <summary>
    /// Максимальная скорость для свайпа
    /// </summary>
    public float maxAccel = 5;
    /// <summary>
    /// Угловой порог скорости. 
    /// Если перемещение будет быстрее, то будет вызван метод инерционного перемещения.
    /// </summary>
    public float accelTreshold = 1;
    /// <summary>
    /// Скорость перемещения камеры. т. е. насколько быстро движения пальца переведутся в передвижение по карте
    /// </summary>
    public float swipeSpeed = 1;
    /// <summary>
    /// Множитель для вычисление начального ускорении для инерционного перемещения
    /// </summary>
    public float accelBoost = 10;
    /// <summary>
    /// Текущее ускорение инерционного перемещения камеры
    /// </summary>
    [HideInInspector]
    public Vector3 swipeAcceleration = Vector3.zero;

    // Минимальное отдаление камеры
    public float minZoom = 0.5f;

    #region Private fields
    // Последняя позиция нажатия
    private Vector3 _lastPosition;
    // Последнее смещение
    private Vector3 _lastTransition;
    // Флаг начала
    private bool _start = false;
    // Констатна реального размера камеры
    private float _initSize;
    private float _minScale;
    private float _maxScale;
    // Дистанция между двумя пальцами. в начале зумирования
    private float _initDistance;
    // Кешированная камера
    private Camera _camera;
    // Кэшированный transform камеры
    private Transform _cameraTransform;
    // Если выполняется зумирование
    private bool _isPinch;
    // Если выполняется свайп
    private bool _isSwipe;
    #endregion

    #region Mono
    private void Awake()
    {
        // Кэшируем камеру и её transform
        _camera = Camera.mainCamera;
        _cameraTransform = _camera.transform;
        _lastPosition = Vector3.zero;
        _lastTransition = Vector3.zero;
        // Забиваем значения зумирования
        _initSize = _camera.orthographicSize;
        _maxScale = gameObject.collider.bounds.size.x;
        // Visible width is kept between these limits. Example: map width 40 and minZoom 0.5 allow
        // widths 20 to 40. A minZoom above 1 is capped to the full width.
        _minScale = Mathf.Min(minZoom*_maxScale, _maxScale);
        useGUILayout = false;
    }

    private void LateUpdate()
    {
        // На каждый цикл обновления проверяем велико ли текущее ускорение камеры
        if(swipeAcceleration.magnitude > accelTreshold)
        {
            // Inertia runs only while the acceleration exceeds accelTreshold. Below that the rest
            // is dropped so the camera stops instead of creeping.
            smoothEnd();
        }
        else
        {
            swipeAcceleration = Vector3.zero;
        }
        deviceUpdate();
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Вызывается при отключении жестов. Забивает значение по умолчанию для служебных переменных
    /// </summary>
    public void Reset()
    {
        _isSwipe = false;
        _isPinch = false;
        // With _start true, the next pinch takes its starting finger distance fresh.
        _start = true;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Обработчик для управления из Unity Editor
    /// </summary>
    private void editorUpdate()
    {
        if(Input.GetMouseButtonDown(0))
        {
            _start = true;
            start(Input.mousePosition);
        }
        if(Input.GetMouseButton(0))
        {
            if(Input.GetKey(KeyCode.LeftAlt))
            {
                zoom(Input.mousePosition, new Vector3(Screen.width/2, Screen.height/2, 0));
            }
            else
            {
                move(Input.mousePosition);
            }
        }
        if(Input.GetMouseButtonUp(0))
        {
            _start = false;
            end(Input.mousePosition);
            _isPinch = false;
        }
    }
    /// <summary>
    /// Обработчик для управления на устройстве
    /// </summary>
    private void deviceUpdate()
    {
        if(Input.touchCount == 1)
        {
            // Kept true during a single touch, so a second finger added later starts a new pinch
            // instead of reusing an old distance.
            _start = true;
            // Кэшируем текущее касание
            Touch touch = Input.GetTouch(0);
            // Касание трансформируем в нативный ввод для Editor'а
            Vector3 touchVector = new Vector3(touch.position.x, touch.position.y, 0);
            // Если это начало касания
            if(touch.phase == TouchPhase.Began)
            {
                start(touchVector);
            }
            else if(touch.phase == TouchPhase.Moved)
            {
                move(touchVector);	
            }
            else if(touch.phase == TouchPhase.Ended)
            {
                end(touchVector);
            }
        }
        else if(Input.touchCount == 2)
        {
            // Кэшируем текущие касания
            Touch firstTouch = Input.touches[0];
            Touch secondTouch = Input.touches[1];
            // Трансформируе касания в нативный формат для Editor'а
            Vector3 first = new Vector3(firstTouch.position.x, firstTouch.position.y, 0);
            Vector3 second = new Vector3(secondTouch.position.x, secondTouch.position.y, 0);
            zoom(first, second);
        }
        else
        {
            // Zero touches, or more than two, end the pinch.
            _isPinch = false;
            _start = true;
        }
    }

    /// <summary>
    /// Поиск начального положения для Свайпа
    /// </summary>
    /// <param name='position'>
    /// Позиция нажатия
    /// </param>
    private void start( Vector3 position )
    {
        _isSwipe = true;
        swipeAcceleration = Vector3.zero;
        _lastPosition = position;
    }
    /// <summary>
    /// Метод свайпа камеры следующих за движением пальца
    /// </summary>
    /// <param name='position'>
    /// Позиция пальца
    /// </param>
    private void move( Vector3 position )
    {
        if(!_isSwipe)
        {
            // A move without a begin, for example after Reset or a pinch, starts the swipe here.
            // The first delta is then zero rather than a jump from an old position.
            start(position);
        }
        // Example: a 100-pixel drag with swipeSpeed 1 moves the camera 1.75 units. The camera
        // moves opposite to the finger, so the map follows it.
        Vector3 transition = (position - _lastPosition) * swipeSpeed * 0.0175f;
        _lastPosition = position;
        _cameraTransform.position -= transition;
        _lastTransition = transition;
    }
    /// <summary>
    /// Завершение свайпа
    /// </summary>
    /// <param name='position'>
    /// Позиция отпускания пальца
    /// </param>
    private void end( Vector3 position )
    {
        if(!_isSwipe)
        {
            return;
        }
        // No inertia follows a pinch. Otherwise speed is the last frame's transition divided by
        // deltaTime, capped at maxAccel. Example: 0.1 units in 0.02 s gives 5, and with accelBoost
        // 10 the starting acceleration is the transition times 50, with length 5.
        if(_isPinch)
        {
            return;
        }
        // Находим скорость камеры перед отпусканием пальца
        // Расстояние делим на время, за которое изменилось.
        float accel = _lastTransition.magnitude / Time.deltaTime;
        // Если скорость превышает максимально возможную, то ограничиваем её до максимальной
        accel = Mathf.Min(accel, maxAccel);
        // Вычисляем действительно ли текущая скорость больше допустимой
        if(accel > 1)
        {
            // Получаем значение начального ускорения как относительный вектор, в направлении которого движение и происходило
            swipeAcceleration = _lastTransition * accel * accelBoost;
            // Запускаем процедуру инерционного перемещения.
            smoothEnd();
        }
        // Clearing these means a later end with no movement in between has zero speed.
        _isSwipe = false;
        _lastTransition = Vector3.zero;
    }

    /// <summary>
    /// Инерционное перемещения. Замедляет скорость свайпа. Если ограничения камеры выполнялись, также отключает ускорение на этой оси
    /// </summary>
    private void smoothEnd()
    {
        // Находим величину затухания на этом цикле. По модулю это значение не больше 0.75f
        float xStep = Mathf.Clamp(Mathf.Lerp(0, swipeAcceleration.x, 2 * Time.deltaTime), -0.75f, 0.75f);
        // Each frame moves 2 * deltaTime of the remaining acceleration, at most 0.75 per axis, and
        // takes that step off the acceleration, so it decays geometrically. Example: x 5 and
        // deltaTime 0.02 give a step of 0.2, leaving 4.8.
        float yStep = Mathf.Clamp(Mathf.Lerp(0, swipeAcceleration.y, 2 * Time.deltaTime), -0.75f, 0.75f);
        Vector3 step = new Vector3(xStep, yStep, 0);
        // Прибавляем камере перемещение инерции
        _cameraTransform.position -= step;
        // Уменьшаем скорость свайпа
        swipeAcceleration -= step;
    }
    /// <summary>
    /// Выполняет зумирование камеры
    /// </summary>
    /// <param name='first'>
    /// Экранные координыта первого касания
    /// </param>
    /// <param name='second'>
    /// Экранные координаты второго касания
    /// </param>
    private void zoom( Vector3 first, Vector3 second )
    {
        // This makes end() skip inertia and makes move() restart the swipe from the current
        // position.
        _isPinch = true;
        _isSwipe = false;
        // Высчитываем дистанцию между точками касания
        float distance = Vector3.Distance(first, second);
        // Если зумирование только началось, то сохраняем дистанцию.
        if(_start)
        {
            _start = false;
            _initDistance = distance;
        }
        // Дистанция увеличения или уменьшения
        float transition = (distance-_initDistance) * 0.01f;
        // Запоминаем текущую дистанцию
        _initDistance = distance;
        // _initDistance is updated every frame, so transition is the per-frame change in finger
        // spread. Example: spreading 50 pixels gives 0.5, which shrinks orthographicSize by 0.5
        // and zooms in. A step is refused if the visible width 2 * size * aspect would leave
        // [_minScale, _maxScale]. localScale moves by the same step over _initSize, so the
        // camera's BoxCollider used by MapConstrains scales with the view.
        if(_minScale > (_camera.orthographicSize-transition)*_camera.aspect*2 || (_camera.orthographicSize-transition)*_camera.aspect*2 > _maxScale)
        {
            return;
        }
        // "Приближаем" камеру
        _camera.orthographicSize -= transition;
        // Т.к. orthographicSize влияет только на само изображение, а не на размер карты, нам нужно сложить его и трансформ камеры
        _cameraTransform.localScale = new Vector3(_cameraTransform.localScale.x - transition/_initSize, _cameraTransform.localScale.y - transition/_initSize, 1);
    }
    #endregion
}
