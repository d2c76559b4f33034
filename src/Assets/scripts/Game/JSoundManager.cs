using System;
using System.Collections.Generic;
using UnityEngine;

// Plays the game's sounds (index 0..76, 78 = none) on AudioSources and keeps the
// volume setting: 0 off, 1 vibrate only, 2 low, 3 medium, 4 high (byte 3 of the options file)
public class JSoundManager
{
	public const int			NO_SOUND = 78;

	// names used by the modes
	public const int			SND_MOVE_LOOP = 30;						// play start (charge)
	public const int			SND_PLAYER_MOVE = 26;					// volume test
	public const int			SND_ADVANCE_AFTER_SCORE_COUNTING = 29;	// level start
	public const int			PLAY_ONCE = 1;							// normal priority

	// sound index -> audio resource
	private static readonly int[] SOUND_RES_IDS =
	{
		ResDefs.IDA_CRASH, ResDefs.IDA_SAFE_HIT, ResDefs.IDA_STICKYSTOP, ResDefs.IDA_EATFOOD,			// 0
		ResDefs.IDA_BREAK, ResDefs.IDA_ROCKETEXPLODE, ResDefs.IDA_ALIGNER, ResDefs.IDA_GATEOPEN,		// 4
		ResDefs.IDA_GATECLOSE, ResDefs.IDA_SPIKESUP, ResDefs.IDA_SPIKESDOWN, ResDefs.IDA_ROTATE,		// 8
		ResDefs.IDA_KILLMONSTER, ResDefs.IDA_FREEZE, ResDefs.IDA_UNFREEZE, ResDefs.IDA_SUCKBLOW,		// 12
		ResDefs.IDA_LASER, ResDefs.IDA_LASERSON, ResDefs.IDA_LASERSOFF, ResDefs.IDA_REVERSE,			// 16
		ResDefs.IDA_PUSHBLOCK, ResDefs.IDA_BALLCOLLISION, ResDefs.IDA_WIND, ResDefs.IDA_WEDGE,			// 20
		ResDefs.IDA_TUNNELENTER, ResDefs.IDA_TUNNELEXIT, ResDefs.IDA_VOLUME, ResDefs.IDA_DEATH,			// 24
		ResDefs.IDA_LEVELCOMPLETE, ResDefs.IDA_LEVELSTART, ResDefs.IDA_CHARGE,							// 28
		ResDefs.IDA_LEVELSUCCESS_START, ResDefs.IDA_LEVELSUCCESS_ROLLER, ResDefs.IDA_LEVELSUCCESS_END,	// 31
		ResDefs.IDA_THEMESONG, ResDefs.IDA_LEVELSELECT, ResDefs.IDA_BOMBCOLLISION, ResDefs.IDA_FIRE_ROCKET,	// 34
		ResDefs.IDA_PLAYER_MOVE, ResDefs.IDA_BALL_MOVE, ResDefs.IDA_BOMB_MOVE, ResDefs.IDA_STOPPER_MOVE,	// 38
		ResDefs.IDA_SPIKE_MOVE, ResDefs.IDA_SPRING_MOVE, ResDefs.IDA_SCORPION_MOVE, ResDefs.IDA_SNAKE_MOVE,	// 42
		ResDefs.IDA_STICKY_MOVE, ResDefs.IDA_OBJECT_ON_STICKY_MOVE,										// 46
		ResDefs.IDA_HIT_HEDGE, ResDefs.IDA_HIT_STOPPER, ResDefs.IDA_HIT_WALL, ResDefs.IDA_HIT_DOOR,		// 48
		ResDefs.IDA_PLAYER_FALL_IN_HOLE, ResDefs.IDA_PLAYER_FALL_IN_WATER, ResDefs.IDA_PLAYER_FALL_IN_LAVA,	// 52
		ResDefs.IDA_OBJECT_FALL_IN_HOLE, ResDefs.IDA_OBJECT_FALL_IN_WATER, ResDefs.IDA_OBJECT_FALL_IN_LAVA,	// 55
		ResDefs.IDA_COIN_TRANSITION_IN, ResDefs.IDA_COIN_TRANSITION_OUT,								// 58
		ResDefs.IDA_COIN_COMBO_1, ResDefs.IDA_COIN_COMBO_2, ResDefs.IDA_COIN_COMBO_3, ResDefs.IDA_COIN_COMBO_4,		// 60
		ResDefs.IDA_COIN_COMBO_5, ResDefs.IDA_COIN_COMBO_6, ResDefs.IDA_COIN_COMBO_7, ResDefs.IDA_COIN_COMBO_8,
		ResDefs.IDA_COIN_COMBO_9, ResDefs.IDA_COIN_COMBO_10, ResDefs.IDA_COIN_COMBO_11, ResDefs.IDA_COIN_COMBO_12,
		ResDefs.IDA_COIN_COMBO_13, ResDefs.IDA_COIN_COMBO_14, ResDefs.IDA_COIN_COMBO_15, ResDefs.IDA_COIN_COMBO_16,
		ResDefs.IDA_LEVELSUCCESS_ROLLER_END																// 76
	};

	private class Channel
	{
		public AudioSource		m_source;
		public int				m_index;
		public JObject			m_owner;
		public AARect			m_location;
	}

	private GameObject			m_gameObject;
	private AudioClip[]			m_clips = new AudioClip[SOUND_RES_IDS.Length];
	private List<Channel>		m_channels = new List<Channel>();
	private JObject				m_pPlayerObject;
	private int					m_volume;

	// the timers are not needed: AudioSources keep their own time
	public JSoundManager(PeldaVioTimer timer, PeldaVioTimer auxTimer)
	{
		m_gameObject = new GameObject("JSoundManager");
		Reset();
	}

	public bool Load()
	{
		MemFile mf = SaveFileMgr.GetInstance().CheckLoadOptionsMemFile();
		if (mf == null)
			return false;
		mf.seek(3);
		int volume = mf.readByte();
		if (volume > 4)
			return false;
		SetVolume(volume);
		return true;
	}

	public void Save(MemFile mf)
	{
		mf.seek(3);
		mf.writeByte((byte)m_volume);
	}

	public void Reset()
	{
		m_volume = 3;
	}

	public int GetVolume()
	{
		return m_volume;
	}

	public void SetVolume(int volume)
	{
		m_volume = volume;
		UpdateAllSounds();
	}

	public bool IsSoundDisabled()
	{
		return false;
	}

	public bool IsVibrationDisabled()
	{
		return !SystemInfo.supportsVibration;
	}

	public bool IsSetVolumeDisabled()
	{
		return false;
	}

	public void SetPlayerObject(JObject player)
	{
		m_pPlayerObject = player;
	}

	// priority: 0 highest (death, level complete), 1 normal, 2 low (collisions)
	// restart false: a sound already playing goes on (menu music)
	// owner: the object whose move loop this is; location: a sound heard relative to the player
	public void PlaySound(int snd, int priority, bool restart = true, JObject owner = null, AARect location = null)
	{
		if (m_volume == 1)
		{
			// vibrate only
			if (!IsVibrationDisabled() && (snd == 0 || snd == 4 || snd == 5 || snd == 26 || snd == 27))
				Handheld.Vibrate();
			return;
		}
		if (m_volume == 0)
			return;

		Channel channel = null;
		foreach (Channel c in m_channels)
		{
			if (c.m_index == snd && c.m_owner == owner && c.m_source.isPlaying)
			{
				if (!restart)
					return;
				channel = c;
				break;
			}
		}
		if (channel == null)
			channel = m_channels.Find(c => !c.m_source.isPlaying);
		if (channel == null)
		{
			channel = new Channel();
			channel.m_source = m_gameObject.AddComponent<AudioSource>();
			m_channels.Add(channel);
		}
		if (m_clips[snd] == null)
			m_clips[snd] = Resources.Load<AudioClip>(ResDefs.GetResFileName(SOUND_RES_IDS[snd]));

		channel.m_index = snd;
		channel.m_owner = owner;
		channel.m_location = location;
		channel.m_source.Stop();
		channel.m_source.clip = m_clips[snd];
		channel.m_source.loop = snd == 20 || snd == 32 || snd == 34 || snd == 35 || (snd >= 38 && snd <= 47);
		channel.m_source.priority = priority * 128;
		channel.m_source.volume = _GetVolume(channel);
		channel.m_source.Play();
	}

	// combo 1..16 plays the notes C4 upwards (indices 60..75)
	public void PlayCoinSound(int combo)
	{
		PlaySound(59 + Math.Min(combo, 16), 1, true);
	}

	// allInstances: every instance of the sound, else the first; finishLoop: a loop ends after its current pass
	public void StopSound(int snd, bool allInstances, bool finishLoop)
	{
		foreach (Channel c in m_channels)
		{
			if (c.m_index == snd && c.m_source.isPlaying)
			{
				if (finishLoop)
					c.m_source.loop = false;
				else
					c.m_source.Stop();
				if (!allInstances)
					break;
			}
		}
	}

	public void StopSound(JObject owner)
	{
		foreach (Channel c in m_channels)
		{
			if (c.m_owner == owner)
				c.m_source.Stop();
		}
	}

	public void StopAll()
	{
		foreach (Channel c in m_channels)
			c.m_source.Stop();
	}

	public bool IsSoundPlaying(int snd)
	{
		return m_channels.Exists(c => c.m_index == snd && c.m_source.isPlaying);
	}

	// the move loop playing for this object, or NO_SOUND
	public int GetSoundIndex(JObject owner)
	{
		Channel channel = m_channels.Find(c => c.m_owner == owner && c.m_source.isPlaying);
		return channel == null ? NO_SOUND : channel.m_index;
	}

	// per tick: volumes follow the setting and the player's position
	public void UpdateAllSounds()
	{
		foreach (Channel c in m_channels)
			c.m_source.volume = _GetVolume(c);
	}

	// low/medium/high = 1/3, 2/3, 1; a located sound fades to half at a window's half width from the player
	// and to nothing a window away
	private float _GetVolume(Channel c)
	{
		float volume = m_volume < 2 ? 0f : (m_volume - 1) / 3f;
		if (c.m_location != null && m_pPlayerObject != null)
		{
			AARect window = AGR.get().m_sWindowRect;
			AARect player = m_pPlayerObject.m_sBRect;
			float dx = Math.Abs(c.m_location.RectGetCX() - player.RectGetCX()) / (float)window.dx;
			float dy = Math.Abs(c.m_location.RectGetCY() - player.RectGetCY()) / (float)window.dy;
			volume *= Math.Max(0f, 1f - Math.Max(dx, dy));
		}
		return volume;
	}
}
