/*
 * Plays background music and sound effects by name, using clip tables built from SoundSettings.
 * Init must run before any other call: it builds both name-to-clip dictionaries, creates two music
 * players and reads the saved volumes from PlayerPrefs. A music change crossfades between the two
 * players, and once a fade ends, index 0 holds the current track. Each effect gets its own new
 * player object.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UniRx;

public partial class SoundService : ISoundService, IInitializable, IService
{
	Dictionary<string, AudioClip> _allBgmSounds;
	Dictionary<string, AudioClip> _allSfxSounds;

	public ReactiveProperty<float> BgmVolume { get => _bgmVolume; set => _bgmVolume = value; }
	public ReactiveProperty<float> SfxVolume { get => _sfxVolume; set => _sfxVolume = value; }

	ReactiveProperty<float> _bgmVolume, _sfxVolume;

	AudioSource[] _bgmPlayers;
	Tween _crossfade;
	GameObject _sfxPrefab;

	SoundSettings _soundSettings;

	public void Init()
	{
		_soundSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<SoundSettings>();
		// Duplicate names in the settings make ToDictionary throw.
		_allBgmSounds = _soundSettings.AllBgm.ToDictionary(s => s.Name, s => s.SoundFile);
		_allSfxSounds = _soundSettings.AllSfx.ToDictionary(s => s.Name, s => s.SoundFile);
		// Two players let the old and new tracks play at the same time during a crossfade.
		_bgmPlayers = new[]
		{
			Object.Instantiate(_soundSettings.BgmPlayer).GetComponent<AudioSource>(),
			Object.Instantiate(_soundSettings.BgmPlayer).GetComponent<AudioSource>()
		};
		_sfxPrefab = _soundSettings.SfxPlayer;

		_bgmVolume = new ReactiveProperty<float>(PlayerPrefs.GetFloat("BgmVolume", 1f));
		_sfxVolume = new ReactiveProperty<float>(PlayerPrefs.GetFloat("SfxVolume", 1f));
		// Only music volume is watched here; effect volume is read each time an effect starts.
		_bgmVolume.Subscribe(OnBgmVolumeChanged);
	}

	public void PlayBgm(string name)
	{
		if (!_allBgmSounds.ContainsKey(name))
			return;

		CrossfadeBGM(name);
	}

	public void CrossfadeBGM(string name)
	{
		//A crossfade still running ends first, so its players are swapped once before the next one starts.
		_crossfade?.Kill(true);
		//If no music is playing, start playing the track on player1.
		if (!_bgmPlayers[0].isPlaying && !_bgmPlayers[1].isPlaying)
		{
			_bgmPlayers[0].clip = _allBgmSounds[name];
			_bgmPlayers[0].Play();
			return;
		}

		// The fade target is the user volume scaled by the settings cap.
		float maxSound = BgmVolume.Value * _soundSettings.MaxBgmVolume;
		_bgmPlayers[0].volume = maxSound;
		_bgmPlayers[1].volume = 0f;
		_bgmPlayers[1].clip = _allBgmSounds[name];
		_bgmPlayers[1].Play();

		// With BgmVolume 0.5 and MaxBgmVolume 0.8, maxSound is 0.4; at x = 0.1 the old track plays
		// at 0.3 and the new one at 0.1, so the total stays 0.4. SetUpdate(true) runs the fade on
		// unscaled time, so it keeps going while Time.timeScale is 0.
		_crossfade = DOTween.To(x =>
		{
			_bgmPlayers[0].volume = maxSound - x;
			_bgmPlayers[1].volume = x;
		},
		0, maxSound, _soundSettings.CrossFadeDuration).SetUpdate(true).OnComplete(() =>
		{
			//Stop the old track, make the new track the main one and send the old player to the back of the track queue.
			_bgmPlayers[0].Stop();    
            _bgmPlayers[1].volume = maxSound;
            var tempPlayer = _bgmPlayers[0];
            _bgmPlayers[0] = _bgmPlayers[1];
            _bgmPlayers[1] = tempPlayer;
        });
    }

	public void PlaySfx(string name)
	{
		if (!_allSfxSounds.ContainsKey(name))
			return;

		// Each call makes a fresh player from the prefab, so effects can overlap.
		AudioSource audioSource = Object.Instantiate(_sfxPrefab).GetComponent<AudioSource>();
		audioSource.volume = _sfxVolume.Value;
		audioSource.clip = _allSfxSounds[name];
		audioSource.Play();
	}

	void OnBgmVolumeChanged(float volume)
	{
		// Only player 0 changes here; during a crossfade the tween keeps setting both volumes from
		// the maxSound it captured when it started.
		_bgmPlayers[0].volume = volume * _soundSettings.MaxBgmVolume;
	}
}
