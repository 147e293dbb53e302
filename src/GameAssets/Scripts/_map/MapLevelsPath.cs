using System.Collections;
using UnityEngine;

/// <summary>
/// Draws dotted lines between child objects named "Level N" and keeps the furthest level reached in
/// _maxLevel.
/// </summary>
public class MapLevelsPath : MonoBehaviour 
{
    /// <summary>
    /// Точка линии на карте
    /// </summary>
    public GameObject pathElement;
    /// <summary>
    /// Пространство между точками линии
    /// </summary>
    public float spaceThreshold = 0.06f;
    /// <summary>
    /// Resources имя папки, где хранится графика
    /// </summary>
    public string assetRoot = "Graphics";
    /// <summary>
    /// Путь к папке, которая содержит файл текстуры
    /// </summary>
    public string assetPath = "Map";
    /// <summary>
    /// Имя текстуры
    /// </summary>
    public string assetName = "dot";
    // Последний открытый уровень
    private int _maxLevel;
    #region Mono
    private void Awake()
    {
        if (pathElement == null)
        {
            throw new UnityException("Element path needed");
        }
        // Loads assetRoot/GraphicPrefix/assetPath/assetName, so with the defaults the path starts
        // with "Graphics" and ends with "Map/dot". Setting sharedMaterial changes the texture for
        // every dot instance.
        Texture2D texture = Resources.Load(assetRoot + "/" + DeviceSupportInfo.GraphicPrefix + "/" + assetPath + "/" + assetName, typeof(Texture2D)) as Texture2D;
        pathElement.renderer.sharedMaterial.mainTexture = texture;
        // This is the start point until ShowPath or UnlockPath moves it.
        _maxLevel = 1;
    }
    #endregion
    /// <summary>
    /// Отображает линию, с одного уровня на другой
    /// </summary>
    /// <param name='fromLevel'>
    /// Id начального поинта
    /// </param>
    /// <param name='toLevel'>
    /// Id конечного поинта
    /// </param>
    public void ShowPath( int fromLevel, int toLevel )
    {
        if(fromLevel > toLevel)
        {
            return;
        }
        GameObject dot = null;
        Transform fromLevelTransform = null;
        Transform toLevelTransform = null;
        // Расстояние между двумя уровнями
        Vector3 difference = Vector3.zero;
        int dotNumber = 0;
        for(int i = fromLevel; i < toLevel; i++)
        {
            fromLevelTransform = gameObject.transform.FindChild("Level " + i);
            toLevelTransform = gameObject.transform.FindChild("Level " + (i + 1));
            difference = toLevelTransform.localPosition - fromLevelTransform.localPosition;
            // Example: a segment 0.5 long with spacing 0.06 gives 9 dots at n/9 of the way. A dot
            // sits on the from level but none on the to level. A zero-length segment gives no
            // dots.
            dotNumber = Mathf.CeilToInt(difference.magnitude / spaceThreshold);
            for(int n = 0; n < dotNumber; n++)
            {
                dot = Instantiate(pathElement) as GameObject;
                dot.transform.parent = gameObject.transform;
                dot.transform.localPosition = Vector3.Lerp(fromLevelTransform.localPosition, toLevelTransform.localPosition, 1.0f / dotNumber*n);
            }
        }
        // Equal from and to draw nothing but still set _maxLevel.
        _maxLevel = toLevel;
    }
    /// <summary>
    /// Метод анимированно отображает закрытие или открытие маршрута. уровня
    /// </summary>
    /// <param name='level'>
    /// Id закрываемого или открываемого уровня
    /// </param>
    /// <param name='time'>
    /// Время за которое отображение должно завершиться
    /// </param>
    public void UnlockPath( int level, float time )
    {
        if(_maxLevel > level)
        {
            return;
        }
        // Together with the check above, only level == _maxLevel + 1 is animated; any other value
        // is ignored.
        if(Mathf.Abs(level - _maxLevel) != 1)
        {
            return;
        }
        // Последняя открытая точка
        Transform currentTransform = gameObject.transform.FindChild("Level " + _maxLevel);
        // Новая открытая точка.
        Transform nextTransform = gameObject.transform.FindChild("Level " + level);
        StartCoroutine(animateDots(currentTransform.localPosition, nextTransform.localPosition, time));
        // Updated before showLevel runs, so the delayed call reveals the new level.
        _maxLevel = level;
        // Called by name once the path animation has had its time.
        Invoke("showLevel", time);
    }
    // Корутина анимации маршрута
    private IEnumerator animateDots( Vector3 startPosition, Vector3 endPosition, float time )
    {
        // Вычисляем расстояние между текущим закрытым уровнем и следующей точкой в маршруте, 
        // чтобы понять, сколько нам надо создать точек в маршруте
        Vector3 difference = endPosition - startPosition;
        // Расчитываем сколько точек надо добавить в маршрут
        int dotNumber = Mathf.CeilToInt(difference.magnitude / spaceThreshold);
        GameObject nextDot;
        for(int i = 0; i < dotNumber; i++)
        {
            nextDot = Instantiate(pathElement) as GameObject;
            nextDot.transform.parent = gameObject.transform;
            nextDot.transform.localPosition = Vector3.Lerp(startPosition, endPosition, 1.0f / dotNumber * i);
            // Dots appear time / dotNumber apart. Example: 0.75 s over 9 dots is about 0.083 s
            // each.
            yield return new WaitForSeconds(time / dotNumber);
        }
    }
    /// <summary>
    /// Делает последний открытый уровень видимым
    /// </summary>
    private void showLevel()
    {
        gameObject.transform.FindChild("Level " + _maxLevel).gameObject.SetActive(true);
    }
    private void addDots( Vector3 startPosition, Vector3 endPosition )
    {
    }
    public void ClearPath()
    {
    }
}
