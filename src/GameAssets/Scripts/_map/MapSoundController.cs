using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays AudioSources by GameObject name when map objects send "PlaySound". Unknown names are
/// ignored, and a sound already playing isn't restarted.
/// </summary>
public class MapSoundController : MonoBehaviour 
{
    /// <summary>
    /// Коллекция всех эффектов подключенных, к сцене с картой
    /// </summary>
    public AudioSource[] sounds;
    /// <summary>
    /// Список sound эффектов с типом id(строка) => AudioSource. В данном списке хранятся все sound эффекты
    /// которые могут быть проиграны во время прохождения. Данный список инициализируется в методе Awake(). Для воспроизведения
    /// определённого sound эффекта ему необходимо передать id в PlaySound
    /// </summary>
    private Dictionary<string, AudioSource> _soundsList = new Dictionary<string, AudioSource>();

    #region Mono
    /// <summary>
    /// Производит инициализацию списка всех sound эффектов.
    /// </summary>
    private void Awake()
    {
        foreach(AudioSource sound in sounds)
        {
            // Dictionary.Add throws on a duplicate key, so two sources with the same name make
            // Awake fail.
            _soundsList.Add(sound.name, sound);
        }
    }

    private void OnDestroy()
    {
        _soundsList.Clear();
        _soundsList = null;
        sounds = null;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Проигрывает sound эффект по заданному id
    /// </summary>
    /// <param name='soundName'>
    /// Id sound эффекта
    /// </param>
    public void PlaySound( string soundName )
    {
        // Первым делом проверем есть ли указанный эффект в списке
        if(_soundsList.ContainsKey(soundName))
        {
            // Проверяем играет ли данный эффект сейчас
            if(_soundsList[soundName].isPlaying == false)
            {
                // Если нет, то воспроизводим
                _soundsList[soundName].Play();
            }
        }
    }
    #endregion
}
