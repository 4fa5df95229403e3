using UnityEngine;

namespace Slb
{
	public class AudioTable
	{
		// Channel 0 is the music (snd_vol_chg_idx stops channel 0 when the music volume is 0,
		// bgm_stop stops CH_BGM); 1 is the cursor sound, the rest are effects and voices.
		public const int CH_BGM = 0;
		public const int CH_MAX = 8;
	}

	/// <summary>
	/// The sound driver: one AudioSource per channel on the "SndDrv" object. It keeps what each
	/// channel plays and the three volumes (music, effects, voice).
	/// </summary>
	public class SndDrv
	{
		public static int last_snd_no = -1;
		public static int bgm_no = -1;
		public static int[] ch_no = new int[AudioTable.CH_MAX];
		public static float bgm_vol = 1f;
		public static float se_vol = 1f;
		public static float voice_vol = 1f;

		// The music that a jingle interrupted; jingle_play_chk puts it back when the jingle ends.
		static int jingle_back_no = -1;
		static GameObject snd_obj;
		static AudioSource[] src = new AudioSource[AudioTable.CH_MAX];

		static AudioSource source_get(int ch)
		{
			if (snd_obj == null)
			{
				snd_obj = GameObject.Find("SndDrv");
				if (snd_obj == null)
				{
					snd_obj = new GameObject("SndDrv");
				}
				for (int i = 0; i < AudioTable.CH_MAX; i++)
				{
					src[i] = snd_obj.AddComponent<AudioSource>();
					src[i].playOnAwake = false;
					ch_no[i] = -1;
				}
			}
			return src[ch];
		}

		static float vol_get(int ch)
		{
			if (ch == AudioTable.CH_BGM)
			{
				return bgm_vol;
			}
			return se_vol;
		}

		public static void se_req(int no, int ch)
		{
			if (ch < 0 || ch >= AudioTable.CH_MAX)
			{
				return;
			}
			AudioSource s = source_get(ch);
			s.Stop();
			s.clip = Resources.Load<AudioClip>("snd/se" + no);
			s.loop = false;
			s.volume = vol_get(ch);
			s.Play();
			ch_no[ch] = no;
			last_snd_no = no;
		}

		public static void se_stop(int ch)
		{
			if (ch < 0 || ch >= AudioTable.CH_MAX)
			{
				return;
			}
			source_get(ch).Stop();
			ch_no[ch] = -1;
			if (ch == AudioTable.CH_BGM)
			{
				bgm_no = -1;
				jingle_back_no = -1;
			}
		}

		public static void bgm_req(int no)
		{
			if (bgm_no == no && source_get(AudioTable.CH_BGM).isPlaying)
			{
				return;
			}
			bgm_play(no, true);
		}

		/// <summary>
		/// Plays a jingle on the music channel once; the music that was playing comes back when it
		/// ends.
		/// </summary>
		public static void jingle_req(int no)
		{
			// A jingle asked for while another plays keeps the music saved before the first.
			if (jingle_back_no == -1)
			{
				jingle_back_no = bgm_no;
			}
			bgm_play(no, false);
		}

		// Music number no on the music channel, looped or once.
		static void bgm_play(int no, bool loop)
		{
			AudioSource s = source_get(AudioTable.CH_BGM);
			s.Stop();
			s.clip = Resources.Load<AudioClip>("snd/bgm" + no);
			s.loop = loop;
			s.volume = bgm_vol;
			s.Play();
			bgm_no = no;
			ch_no[AudioTable.CH_BGM] = no;
		}

		public static void jingle_play_chk()
		{
			if (jingle_back_no == -1)
			{
				return;
			}
			if (!source_get(AudioTable.CH_BGM).isPlaying)
			{
				int no = jingle_back_no;
				jingle_back_no = -1;
				bgm_req(no);
			}
		}

		/// <summary>
		/// A negative volume leaves that one as it is.
		/// </summary>
		public static void vol_set(float bgm, float se, float voice)
		{
			if (bgm >= 0f)
			{
				bgm_vol = bgm;
			}
			if (se >= 0f)
			{
				se_vol = se;
			}
			if (voice >= 0f)
			{
				voice_vol = voice;
			}
			for (int i = 0; i < AudioTable.CH_MAX; i++)
			{
				source_get(i).volume = vol_get(i);
			}
		}
	}
}
