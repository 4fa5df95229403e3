/*
 * Nested helper types for gameSystem: mostly plain data holders, plus a few with behaviour.
 * ConsoleTextInput turns a name string into indexes into a character table and back. ImgCtrl
 * drives a GameObject with a GUITexture, either placing it at once or tweening it with iTween, and
 * MoveCalc copies the live transform and color back into its fields. CSteamBridge keeps static
 * input state: InitButton picks an input-name prefix from the platform, UpdateButton should run
 * once per frame to work out the pressed, released and held bitmasks, and the IsButton queries
 * read those masks. It also forwards language and achievement requests to Steamworks.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;

public partial class gameSystem
{
	/// <summary>
	/// One drawing step: a count plus two pattern values, each narrowed to short by the
	/// constructor, so values outside the short range wrap.
	/// </summary>
	private class PTN_DRAW
	{
		public short cnt;
		public short[] ptn = new short[2];

		public PTN_DRAW(int _cnt, int ptn1, int ptn2)
		{
			this.cnt = (short)_cnt;
			this.ptn[0] = (short)ptn1;
			this.ptn[1] = (short)ptn2;
		}
	}

	/// <summary>
	/// Groups a table of PTN_DRAW steps with cut indexes and counters; none of its fields is set up
	/// here, so tbl and cut stay null until assigned.
	/// </summary>
	private class GCHR_PTN_CTRL
	{
		public PTN_DRAW[] tbl;
		public short[] cut;
		public short num;
		public short img;
		public short ptn_idx;
		public short ptn_cnt;
	}

	private class TrophyTbl
	{
		public int check;
		public int idx;
		public int data;
		public int jcheck;
		public int jidx;
		public int jdata;

		public TrophyTbl()
		{
		}

		/// <summary>
		/// Stores two triples, check/idx/data and jcheck/jidx/jdata, as given; the parameterless
		/// constructor leaves all six at zero.
		/// </summary>
		public TrophyTbl(int check, int idx, int data, int jcheck, int jidx, int jdata)
		{
			this.check = check;
			this.idx = idx;
			this.data = data;
			this.jcheck = jcheck;
			this.jidx = jidx;
			this.jdata = jdata;
		}
	}

	/// <summary>
	/// State for a name-entry screen. Only SetName and GetName act on it, and both treat mojiMax as
	/// the number of usable slots in inputName, which holds 20.
	/// </summary>
	public class ConsoleTextInput
	{
		public bool useSelChr = false;
		public int showChr = 0;
		public int playerMax = 0;
		public int mojiMax = 0;
		public int step = 0;
		public int ret = 0;
		public int kanjiMode = 0;
		public int kanjiGrpNum = 0;
		public int kanjiPageNum = 0;
		public int kanjiRowNum = 0;
		public int kanjiColNum = 0;
		public int inputMode = 0;
		public int inputIdx = 0;
		public int inputWait = 0;
		public int inputCnt = 0;
		public int inputOnFlg = 0;
		public int inputEndChk = 0;
		public int itemIdx = 0;
		public int itemIdxSta = 0;
		public int itemIdxKeep = 0;
		public int inputModeKeep = 0;
		public int selNum = 0;
		public int selAsk = 0;
		public int month = 0;
		public int day = 0;
		public int birthItemIdx = 0;
		public bool useBirthOnly = false;

		public short[] inputName = new short[20];

		/// <summary>
		/// Clears the first mojiMax slots to -1, then stores each character's index in mojiTbl. A
		/// character the table lacks gets -1 from IndexOf, so GetName skips it later. Example with
		/// mojiMax 4 and a name whose characters sit at indexes 3 and 70: the slots become 3, 70,
		/// -1, -1, and inputIdx ends at 3.
		/// </summary>
		public void SetName(string mojiTbl, string name)
		{
			int num;
			for (num = 0; num < this.mojiMax; num++)
			{
				this.inputName[num] = -1;
			}
			int length = name.Length;
			int i = 0;
			for (num = 0; num < length && i < this.mojiMax; num++)
			{
				char c = name[num];
				this.inputName[i] = (short)mojiTbl.IndexOf(c);
				// Table indexes of 67 and above take two slots. The following slot is filled with
				// -1 as a placeholder, which GetName steps over.
				if (this.inputName[i] >= 67)
				{
					i++;
					this.inputName[i] = -1;
				}
				i++;
			}
			// inputIdx ends one past the last slot written, counting placeholder slots.
			this.inputIdx = i;
		}

		/// <summary>
		/// Rebuilds the string from the first mojiMax slots, skipping -1 entries. The slot after
		/// any index of 67 or above is skipped, matching the two-slot layout that SetName writes.
		/// </summary>
		public string GetName(string mojiTbl)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < this.mojiMax; i++)
			{
				if (this.inputName[i] != -1)
				{
					stringBuilder.Append(mojiTbl[(int)this.inputName[i]]);
					if (this.inputName[i] >= 67)
					{
						i++;
					}
				}
			}
			return stringBuilder.ToString();
		}
	}

	private class ItemTbxPicChangeTbl
	{
		public int picCl = 0;
		public int picOp = 0;
		public int itemSt = 0;
		public int itemEd = 0;
		public int colIdx = 0;

		/// <summary>
		/// Unlike the other constructors, this one leaves colIdx at 0, not -1.
		/// </summary>
		public ItemTbxPicChangeTbl()
		{
		}

		/// <summary>
		/// With three or four arguments, itemEd defaults to 0 and colIdx to -1.
		/// </summary>
		public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt)
		{
			this.picCl = picCl;
			this.picOp = picOp;
			this.itemSt = itemSt;
			this.itemEd = 0;
			this.colIdx = -1;
		}

		public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt, int itemEd)
		{
			this.picCl = picCl;
			this.picOp = picOp;
			this.itemSt = itemSt;
			this.itemEd = itemEd;
			this.colIdx = -1;
		}

		public ItemTbxPicChangeTbl(int picCl, int picOp, int itemSt, int itemEd, int colIdx)
		{
			this.picCl = picCl;
			this.picOp = picOp;
			this.itemSt = itemSt;
			this.itemEd = itemEd;
			this.colIdx = colIdx;
		}
	}

	public class MessageGameWaitPara
	{
		public string cmd;
		public int idx;
		public int dat;

		public MessageGameWaitPara(string cmd, int idx, int dat)
		{
			this.cmd = cmd;
			this.idx = idx;
			this.dat = dat;
		}
	}

	private class Pos2Int
	{
		public int x;
		public int y;

		public Pos2Int()
		{
			this.x = 0;
			this.y = 0;
		}

		public Pos2Int(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	private class RectInt
	{
		public int x;
		public int y;
		public int width;
		public int height;

		public RectInt()
		{
			this.x = 0;
			this.y = 0;
			this.width = 0;
			this.height = 0;
		}

		public RectInt(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>
	/// Tracks an image's current position, scale, alpha and color, together with target values (the
	/// Dst fields) and tween settings. gobj is created on the first Req and destroyed by Exit.
	/// </summary>
	private class ImgCtrl
	{
		public bool act;
		public string name;
		public Pos2Int pos;
		public Pos2Int sca;
		public int alp;
		public int rgb;
		public Color color;
		public Pos2Int posDst;
		public Pos2Int scaDst;
		public int alpDst;
		public int rgbDst;
		public float time;
		public string easeType;
		public GameObject gobj;

		public ImgCtrl()
		{
			this.act = false;
			this.name = "";
			this.pos = new Pos2Int(0, 0);
			this.sca = new Pos2Int(0, 0);
			this.alp = 100;
			this.rgb = -1;
			this.color = new Color(1f, 1f, 1f, 1f);
			this.posDst = new Pos2Int(0, 0);
			this.scaDst = new Pos2Int(0, 0);
			this.alpDst = 100;
			this.rgbDst = -1;
			this.time = 0f;
			this.easeType = "easeOutExpo";
			this.gobj = null;
		}

		/// <summary>
		/// rgb is read as 0xRRGGBB and alp as a percent. Example: rgb 0xFF8000 with alp 50 gives r
		/// 1, g about 0.502, b 0 and a 0.5. The targets always take the new values, but the current
		/// fields change only when time is 0 or less. With a positive time, MoveCalc is what later
		/// brings the current fields up to date.
		/// </summary>
		public void Req(string name, Pos2Int pos, Pos2Int sca, int alp, int rgb, float time, string easeType)
		{
			Color color = default(Color);
			color.r = (float)(rgb >> 16 & 255) / 255f;
			color.g = (float)(rgb >> 8 & 255) / 255f;
			color.b = (float)(rgb >> 0 & 255) / 255f;
			color.a = (float)alp / 100f;
			// A null scale means 100 by 100.
			if (sca == null)
			{
				sca = new Pos2Int(100, 100);
			}
			this.act = true;
			this.name = name;
			if (time <= 0f)
			{
				this.pos = pos;
				this.sca = sca;
				this.alp = alp;
				this.rgb = rgb;
				this.color = color;
			}
			this.posDst = pos;
			this.scaDst = sca;
			this.alpDst = alp;
			this.rgbDst = rgb;
			this.time = time;
			this.easeType = easeType;
			// The iTween path runs only when a GameObject already exists. On the first call the
			// object is created and placed at once, even if time is positive.
			if (this.gobj != null)
			{
				if (time > 0f)
				{
					iTween.MoveTo(this.gobj, iTween.Hash(new object[]
					{
						"x",
						pos.x,
						"y",
						pos.y,
						"easetype",
						easeType,
						"time",
						time
					}));
					iTween.ScaleTo(this.gobj, iTween.Hash(new object[]
					{
						"x",
						sca.x,
						"y",
						sca.y,
						"easetype",
						easeType,
						"time",
						time
					}));
					iTween.ColorTo(this.gobj, iTween.Hash(new object[]
					{
						"color",
						color,
						"easetype",
						easeType,
						"time",
						time
					}));
				}
				else
				{
					// With no tween time, the transform and color are set directly. The z scale is
					// 0.
					this.gobj.transform.position = new Vector3((float)pos.x, (float)pos.y, 0f);
					this.gobj.transform.localScale = new Vector3((float)sca.x, (float)sca.y, 0f);
					this.gobj.GetComponent<GUITexture>().color = color;
				}
			}
			else
			{
				// Creates the GameObject and adds the GUITexture that the color writes and
				// MoveCalc read.
				this.gobj = new GameObject();
				this.gobj.AddComponent<GUITexture>();
				this.gobj.transform.position = new Vector3((float)pos.x, (float)pos.y, 0f);
				this.gobj.transform.localScale = new Vector3((float)sca.x, (float)sca.y, 0f);
				this.gobj.GetComponent<GUITexture>().color = color;
			}
			// The name is refreshed on every call, so a later Req with a new name renames the same
			// object.
			this.gobj.name = "ImgCtrl_" + this.name;
		}

		/// <summary>
		/// Packs the current color as ARGB bytes, alpha in the top byte. Each channel is scaled to
		/// 0-255 and truncated, so 0.5 becomes 127.
		/// </summary>
		public int GetRGBA()
		{
			return (int)(this.color.b * 255f) & 255 | ((int)(this.color.g * 255f) & 255) << 8 | ((int)(this.color.r * 255f) & 255) << 16 | ((int)(this.color.a * 255f) & 255) << 24;
		}

		public int GetRGB()
		{
			// Same packing as GetRGBA, but the top byte is forced to 0xFF whatever the alpha is.
			return (int)(this.color.b * 255f) & 255 | ((int)(this.color.g * 255f) & 255) << 8 | ((int)(this.color.r * 255f) & 255) << 16 | -16777216;
		}

		public int GetAlpha()
		{
			// Alpha as a truncated percent: 0.5 gives 50, and 0.999 gives 99.
			return (int)(this.color.a * 100f);
		}

		/// <summary>
		/// Call this while a tween runs to copy the object's live position, scale and color back
		/// into the fields. The casts to int truncate, so 12.9 becomes 12. It does nothing when
		/// there is no object.
		/// </summary>
		public void MoveCalc()
		{
			if (this.gobj != null)
			{
				this.pos.x = (int)this.gobj.transform.position.x;
				this.pos.y = (int)this.gobj.transform.position.y;
				this.sca.x = (int)this.gobj.transform.localScale.x;
				this.sca.y = (int)this.gobj.transform.localScale.y;
				this.color = this.gobj.GetComponent<GUITexture>().color;
				this.alp = this.GetAlpha();
				this.rgb = this.GetRGB();
			}
		}

		/// <summary>
		/// Stops any tweens before destroying the object. Clearing gobj makes the next Req build a
		/// new one.
		/// </summary>
		public void Exit()
		{
			if (this.gobj != null)
			{
				iTween.Stop(this.gobj);
				UnityEngine.Object.Destroy(this.gobj);
				this.gobj = null;
			}
		}
	}

	/// <summary>
	/// The constructor used sets type: 0 for the default, 1 for the six-int form, 2 for the pattern
	/// form, 3 for text and 4 for the seven-int form. Fields a form does not take keep the values
	/// shown.
	/// </summary>
	private class LayoutItem
	{
		public int type;
		public int ptn;
		public string str;
		public int x;
		public int y;
		public int scax;
		public int scay;
		public int alp;
		public int rgb;
		public int fsize;
		public int col;
		public int dtype;
		public int cols;
		public int key;

		public LayoutItem()
		{
			this.type = 0;
			this.ptn = 0;
			this.str = "";
			this.x = 0;
			this.y = 0;
			this.scax = 100;
			this.scay = 100;
			this.alp = 100;
			this.rgb = 100;
			this.fsize = 0;
			this.col = 0;
			this.dtype = 0;
			this.cols = 0;
			this.key = 0;
		}

		public LayoutItem(int x, int y, int scax, int scay, int alp, int rgb)
		{
			this.type = 1;
			this.ptn = 0;
			this.str = "";
			this.x = x;
			this.y = y;
			this.scax = scax;
			this.scay = scay;
			this.alp = alp;
			this.rgb = rgb;
			this.fsize = 0;
			this.col = 0;
			this.dtype = 0;
			this.cols = 0;
			this.key = 0;
		}

		public LayoutItem(int ptn, int x, int y, int scax, int scay, int alp, int rgb, int key)
		{
			this.type = 2;
			this.ptn = ptn;
			this.str = "";
			this.x = x;
			this.y = y;
			this.scax = scax;
			this.scay = scay;
			this.alp = alp;
			this.rgb = rgb;
			this.fsize = 0;
			this.col = 0;
			this.dtype = 0;
			this.cols = 0;
			this.key = key;
			// A negative pattern turns the item into type 4, with ptn 16, col 2 and cols 3,
			// instead of keeping the negative value.
			if (ptn < 0)
			{
				this.type = 4;
				this.ptn = 16;
				this.col = 2;
				this.cols = 3;
			}
		}

		public LayoutItem(string str, int x, int y, int fsize, int col, int cols, int dtype)
		{
			this.type = 3;
			this.ptn = 0;
			this.str = str;
			this.x = x;
			this.y = y;
			this.scax = 100;
			this.scay = 100;
			this.alp = 100;
			this.rgb = 100;
			this.fsize = fsize;
			this.col = col;
			this.dtype = dtype;
			this.cols = cols;
			this.key = 0;
		}

		/// <summary>
		/// In this form scax and scay hold the width and height rather than scale percents. Its
		/// argument list differs from the eight-int pattern constructor only in length, so the
		/// argument count decides which one runs.
		/// </summary>
		public LayoutItem(int w_ptn, int x, int y, int w, int h, int rgb, int key)
		{
			this.type = 4;
			this.ptn = w_ptn;
			this.str = "";
			this.x = x;
			this.y = y;
			this.scax = w;
			this.scay = h;
			this.alp = 100;
			this.rgb = rgb;
			this.fsize = 0;
			this.col = 0;
			this.dtype = 0;
			this.cols = 0;
			this.key = key;
		}
	}

	public class VersionData
	{
		public string label;
		public int value_cnt;
		public int[] value = new int[16];

		public VersionData()
		{
			this.clear();
		}

		/// <summary>
		/// Resets only the label and value_cnt. Entries already in value are left as they are.
		/// </summary>
		public void clear()
		{
			this.label = "";
			this.value_cnt = 0;
		}
	}

	/// <summary>
	/// Static input and Steamworks bridge. All state lives in static fields, so every caller shares
	/// one set of button masks and one wait counter.
	/// </summary>
	public class CSteamBridge
	{
		public enum EButton
		{
			Up,
			Down,
			Right,
			Left,
			A,
			B,
			X,
			Y,
			R,
			L,
			Start,
			Back,
			Home
		}

		/// <summary>
		/// CheckCrack reads both of these. Nothing shown here lowers the timer, and ResetCrack
		/// clears only crack_err.
		/// </summary>
		public static int crack_err = 0;
		public static int crack_err_timer = 150;

		/// <summary>
		/// Indexed by EButton. An empty entry makes every button query return false for that
		/// button. The directions use the Dpad axes instead, and Back is read only through
		/// IsBackKey.
		/// </summary>
		private static string[] _buttonName = new string[]
		{
			"",
			"",
			"",
			"",
			"AButton",
			"BButton",
			"XButton",
			"YButton",
			"RBButton",
			"LBButton",
			"StartButton",
			"",
			"HomeButton"
		};

		/// <summary>
		/// Prepended to every input name that is looked up. Null means no pad mapping, so only the
		/// arrow keys count as directions.
		/// </summary>
		private static string _prefix = null;

		private static string _prefixMem = null;

		/// <summary>
		/// One bit per direction button, set by GetButtonDown and cleared by GetButtonUp. It turns
		/// the Dpad axes into single press and release events.
		/// </summary>
		private static long _analogFlg = 0L;

		/// <summary>
		/// While above zero, every pad query returns false. The keyboard path is checked first, so
		/// it does not apply when _prefix is null.
		/// </summary>
		private static int _waitTime = 0;

		/// <summary>
		/// _buttonDown and _buttonUp hold the edges found by the last UpdateButton, and _button
		/// holds the buttons held at that time.
		/// </summary>
		private static int _buttonDown = 0;

		private static int _buttonUp = 0;

		private static int _button = 0;

		public static bool IsSteamActive()
		{
			return SteamManager.Initialized;
		}

		/// <summary>
		/// Falls back to the Steam UI language when the game language is null or empty.
		/// </summary>
		public static string GetLanguage()
		{
			string text = Steamworks.SteamApps.GetCurrentGameLanguage();
			if (text == null || text == "")
			{
				text = Steamworks.SteamUtils.GetSteamUILanguage();
			}
			return text;
		}

		/// <summary>
		/// Steam achievement names here are the id plus one, written in decimal, so aId 0 sets "1".
		/// Stats are stored only if the request and the set both return true. Any exception is
		/// swallowed, so failure is silent.
		/// </summary>
		public static void UpdateAchievement(int aId)
		{
			aId++;
			try
			{
				if (Steamworks.SteamUserStats.RequestCurrentStats() && Steamworks.SteamUserStats.SetAchievement(string.Concat(new object[]
				{
					aId
				})))
				{
					Steamworks.SteamUserStats.StoreStats();
				}
			}
			catch (System.Exception)
			{
			}
		}

		public static void ResetCrack()
		{
			gameSystem.CSteamBridge.crack_err = 0;
		}

		/// <summary>
		/// Returns 1 only when the timer is at zero or below and crack_err is nonzero. Otherwise it
		/// returns 0.
		/// </summary>
		public static int CheckCrack()
		{
			if (gameSystem.CSteamBridge.crack_err_timer <= 0)
			{
				if (gameSystem.CSteamBridge.crack_err != 0)
				{
					return 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Press edge read straight from input. Buttons outside the range up to
		/// gameSystem.KEY_DIR_SC_UP return false.
		/// </summary>
		public static bool GetButtonDown(gameSystem.CSteamBridge.EButton aButton)
		{
			bool result = false;
			if (0 <= (int)aButton && (int)aButton <= gameSystem.KEY_DIR_SC_UP)
			{
				// Without a prefix only the four arrow keys answer, and every other button returns
				// false.
				if (gameSystem.CSteamBridge._prefix == null)
				{
					switch (aButton)
					{
					case gameSystem.CSteamBridge.EButton.Up:
						result = Input.GetKeyDown(KeyCode.UpArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Down:
						result = Input.GetKeyDown(KeyCode.DownArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Right:
						result = Input.GetKeyDown(KeyCode.RightArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Left:
						result = Input.GetKeyDown(KeyCode.LeftArrow);
						break;
					}
				}
				else if (gameSystem.CSteamBridge._waitTime <= 0)
				{
					// EButton values from A onward are named pad buttons, and values below A are
					// directions.
					if (4 <= (int)aButton)
					{
						if (gameSystem.CSteamBridge._buttonName[(int)aButton].Equals(""))
						{
							result = false;
						}
						else
						{
							result = Input.GetButtonDown(gameSystem.CSteamBridge._prefix + gameSystem.CSteamBridge._buttonName[(int)aButton]);
						}
					}
					else if (gameSystem.CSteamBridge.GetDirButton(aButton) && (gameSystem.CSteamBridge._analogFlg & (long)gameSystem.CSteamBridge._ButtonBit(aButton)) == 0L)
					{
						// A direction counts as pressed once, while its bit is clear. It stays
						// latched until GetButtonUp sees the Dpad released and clears the bit, so
						// a held Dpad reports one press.
						gameSystem.CSteamBridge._analogFlg |= (long)gameSystem.CSteamBridge._ButtonBit(aButton);
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Mirror of GetButtonDown. For directions it returns true once, on the first call that
		/// finds the Dpad released while the bit from GetButtonDown is still set.
		/// </summary>
		public static bool GetButtonUp(gameSystem.CSteamBridge.EButton aButton)
		{
			bool result = false;
			if (0 <= (int)aButton && (int)aButton <= gameSystem.KEY_DIR_SC_UP)
			{
				if (gameSystem.CSteamBridge._prefix == null)
				{
					switch (aButton)
					{
					case gameSystem.CSteamBridge.EButton.Up:
						result = Input.GetKeyUp(KeyCode.UpArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Down:
						result = Input.GetKeyUp(KeyCode.DownArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Right:
						result = Input.GetKeyUp(KeyCode.RightArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Left:
						result = Input.GetKeyUp(KeyCode.LeftArrow);
						break;
					}
				}
				else if (gameSystem.CSteamBridge._waitTime <= 0)
				{
					if (4 <= (int)aButton)
					{
						if (gameSystem.CSteamBridge._buttonName[(int)aButton].Equals(""))
						{
							result = false;
						}
						else
						{
							result = Input.GetButtonUp(gameSystem.CSteamBridge._prefix + gameSystem.CSteamBridge._buttonName[(int)aButton]);
						}
					}
					else if (!gameSystem.CSteamBridge.GetDirButton(aButton) && (gameSystem.CSteamBridge._analogFlg & (long)gameSystem.CSteamBridge._ButtonBit(aButton)) != 0L)
					{
						gameSystem.CSteamBridge._analogFlg &= ~(long)gameSystem.CSteamBridge._ButtonBit(aButton);
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Level rather than edge. Directions come straight from the Dpad axes, with no use of
		/// _analogFlg.
		/// </summary>
		public static bool GetButton(gameSystem.CSteamBridge.EButton aButton)
		{
			bool result = false;
			if (0 <= (int)aButton && (int)aButton <= gameSystem.KEY_DIR_SC_UP)
			{
				if (gameSystem.CSteamBridge._prefix == null)
				{
					switch (aButton)
					{
					case gameSystem.CSteamBridge.EButton.Up:
						result = Input.GetKey(KeyCode.UpArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Down:
						result = Input.GetKey(KeyCode.DownArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Right:
						result = Input.GetKey(KeyCode.RightArrow);
						break;
					case gameSystem.CSteamBridge.EButton.Left:
						result = Input.GetKey(KeyCode.LeftArrow);
						break;
					}
				}
				else if (gameSystem.CSteamBridge._waitTime <= 0)
				{
					if (4 <= (int)aButton)
					{
						if (gameSystem.CSteamBridge._buttonName[(int)aButton].Equals(""))
						{
							result = false;
						}
						else
						{
							result = Input.GetButton(gameSystem.CSteamBridge._prefix + gameSystem.CSteamBridge._buttonName[(int)aButton]);
						}
					}
					else
					{
						result = gameSystem.CSteamBridge.GetDirButton(aButton);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Raw left-stick axis, or 0 when no prefix is set. GetAnalogY works the same way.
		/// </summary>
		public static float GetAnalogX()
		{
			if (gameSystem.CSteamBridge._prefix != null)
			{
				float axisRaw = Input.GetAxisRaw(gameSystem.CSteamBridge._prefix + "LeftStickX");
				return axisRaw;
			}
			return 0f;
		}

		public static float GetAnalogY()
		{
			if (gameSystem.CSteamBridge._prefix != null)
			{
				float axisRaw = Input.GetAxisRaw(gameSystem.CSteamBridge._prefix + "LeftStickY");
				return axisRaw;
			}
			return 0f;
		}

		/// <summary>
		/// Sign of the raw Dpad axes: positive Y is Up and positive X is Right. Non-direction
		/// buttons, or no prefix, give false.
		/// </summary>
		public static bool GetDirButton(gameSystem.CSteamBridge.EButton aButton)
		{
			if (gameSystem.CSteamBridge._prefix != null)
			{
				float num = Input.GetAxisRaw(gameSystem.CSteamBridge._prefix + "DpadX");
				float num2 = Input.GetAxisRaw(gameSystem.CSteamBridge._prefix + "DpadY");
				switch (aButton)
				{
				case gameSystem.CSteamBridge.EButton.Up:
					return num2 > 0f;
				case gameSystem.CSteamBridge.EButton.Down:
					return num2 < 0f;
				case gameSystem.CSteamBridge.EButton.Right:
					return num > 0f;
				case gameSystem.CSteamBridge.EButton.Left:
					return num < 0f;
				}
			}
			return false;
		}

		/// <summary>
		/// Bit for a button: A, value 4, gives 16.
		/// </summary>
		private static int _ButtonBit(gameSystem.CSteamBridge.EButton aButton)
		{
			return 1 << (int)aButton;
		}

		/// <summary>
		/// Resets the prefix, the latch bits and the wait. Call it before the queries, since a null
		/// prefix limits input to the arrow keys.
		/// </summary>
		public static void InitButton()
		{
			gameSystem.CSteamBridge._prefix = null;
			gameSystem.CSteamBridge._prefixMem = null;
			RuntimePlatform platform = Application.platform;
			if (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor)
			{
				gameSystem.CSteamBridge._prefix = "Windows";
			}
			else if (platform == RuntimePlatform.Android)
			{
				gameSystem.CSteamBridge._prefix = "Android";
			}
			else
			{
				// Other platforms keep a null prefix and only record the platform name.
				gameSystem.CSteamBridge._prefixMem = "" + Application.platform;
			}
			gameSystem.CSteamBridge._analogFlg = 0L;
			gameSystem.CSteamBridge._waitTime = 0;
		}

		/// <summary>
		/// Run once per frame. It compares each button's GetButton level with the previous _button
		/// mask. Example for A, bit 16: pressed on frame 1 sets _buttonDown and _button; still held
		/// on frame 2 clears _buttonDown; released on frame 3 sets _buttonUp and clears _button.
		/// </summary>
		public static void UpdateButton()
		{
			gameSystem.CSteamBridge._buttonDown = 0;
			gameSystem.CSteamBridge._buttonUp = 0;
			for (gameSystem.CSteamBridge.EButton eButton = gameSystem.CSteamBridge.EButton.Up; (int)eButton <= gameSystem.KEY_DIR_SC_UP; eButton++)
			{
				int num = gameSystem.CSteamBridge._ButtonBit(eButton);
				if (gameSystem.CSteamBridge.GetButton(eButton))
				{
					// Down is flagged only on the frame the bit goes from clear to set.
					if ((gameSystem.CSteamBridge._button & num) == 0)
					{
						gameSystem.CSteamBridge._buttonDown |= num;
					}
					gameSystem.CSteamBridge._button |= num;
				}
				else
				{
					if ((gameSystem.CSteamBridge._button & num) != 0)
					{
						gameSystem.CSteamBridge._buttonUp |= num;
					}
					gameSystem.CSteamBridge._button &= ~num;
				}
			}
			// The wait counts down one per update. While it runs with a prefix set, GetButton
			// reports every button as released, so a held button is flagged up, then down again
			// once the wait ends.
			if (0 < gameSystem.CSteamBridge._waitTime)
			{
				gameSystem.CSteamBridge._waitTime--;
			}
		}

		/// <summary>
		/// Negative waits are clamped to zero.
		/// </summary>
		public static void SetWait(int aWait)
		{
			gameSystem.CSteamBridge._waitTime = aWait;
			if (gameSystem.CSteamBridge._waitTime < 0)
			{
				gameSystem.CSteamBridge._waitTime = 0;
			}
		}

		public static bool IsWait()
		{
			return 0 < gameSystem.CSteamBridge._waitTime;
		}

		/// <summary>
		/// Also false while gameSystem.isWaitPadButton returns true. IsButtonUp and IsButton have
		/// no such check.
		/// </summary>
		public static bool IsButtonDown(gameSystem.CSteamBridge.EButton aButton)
		{
			return !gameSystem.isWaitPadButton() && (gameSystem.CSteamBridge._buttonDown & gameSystem.CSteamBridge._ButtonBit(aButton)) != 0;
		}

		public static bool IsButtonUp(gameSystem.CSteamBridge.EButton aButton)
		{
			return (gameSystem.CSteamBridge._buttonUp & gameSystem.CSteamBridge._ButtonBit(aButton)) != 0;
		}

		public static bool IsButton(gameSystem.CSteamBridge.EButton aButton)
		{
			return (gameSystem.CSteamBridge._button & gameSystem.CSteamBridge._ButtonBit(aButton)) != 0;
		}

		public static int getButton()
		{
			return gameSystem.CSteamBridge._button;
		}

		/// <summary>
		/// True on the frame Escape, Delete or Backspace is pressed, or on the pad's BackButton
		/// when a prefix is set.
		/// </summary>
		public static bool IsBackKey()
		{
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Delete))
			{
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Backspace))
			{
				return true;
			}
			if (gameSystem.CSteamBridge._prefix != null && Input.GetButtonDown(gameSystem.CSteamBridge._prefix + "BackButton"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Blink alpha percent following a sine over aFrameCnt frames, within 20 to 100. Example
		/// with aFrameCnt 60: a time plus offset of 15 gives phase 0.25 and 100, and 45 gives 20.
		/// aFrameCnt must not be 0, because the long modulo would throw.
		/// </summary>
		public static int GetBlinkAlpha(int aFrameCnt, int aOffset = 0)
		{
			float num = (float)((Glb.Wk.game_system.gameLibWork.sysTim + (long)aOffset) % (long)aFrameCnt) / (float)aFrameCnt;
			return 60 + (int)(System.Math.Sin((float)(num * 360f) * 3.1415926535897931 / 180.0) * 40.0);
		}
	}

	/// <summary>
	/// A large set of shared state fields. Only the arrays get sizes here, and key_disp_ofs starts
	/// as 11 null references.
	/// </summary>
	private class SHARED_DATA
	{
		public long menuKeyChk;
		public long analog_key_dir_flg;
		public long analog_key_dir_flg_old;
		public float sound_main_vol;
		public int sound_init_flg;
		public int se_not_req;
		public int sound_all_stop_flg;
		public int _soundFlg;
		public int bgm_no;
		public int bgm_wait;
		public int offwidth;
		public int offheight;
		public int err_code;
		public int enable_vol;
		public int dialog_put_flg;
		public int crack_flg;
		public int spc_record_flg;
		public int touch_sensor_flg;
		public int sys_key_req_wait;
		public int analog_gage_y;
		public int analog_key_dir_idx_old;
		public int spr_req_cnt;
		public int frate_high;
		public int system_nor_font;
		public int system_small_font;
		public int system_font;
		public int sys_window_flg;
		public int syswindow_key_on_wait;
		public int chr_key_icon_flg;
		public int key_spr_not_draw;
		public int not_chg_bgm;
		public int menu_select_flg;
		public int StringEdgeFlg;
		public int texture_spr_zoom;
		public int main_menu_flg;
		public int menu_str_num;
		public int menu_spr_start_no;
		public int sys_spc_col_flg;
		public int sys_2d_ofs_x;
		public int sys_2d_ofs_y;
		public int fill_tex_no;
		public int map_write_texture;
		public int old_color_r;
		public int old_color_g;
		public int old_color_b;
		public int old_color_a;
		public int now_col;
		public int now_alpha;
		public int draw_string_add_x;
		public int code_string_add_x_w;
		public int sys_flag_3gs;
		public int dl_file_per;
		public int dl_file_mode;
		public int chg_bgm;
		public int scr_bgm_stop;
		public int menu_one_select;
		public int _cur_sel_wait;
		public int _selNum;
		public int _cur_next;
		public int _cur;
		public int not_sel_cnt;
		public int key_off_stop_cnt;
		public int menu_timer;
		public int key_deg;
		public int efe_pri;
		public int eve_skip_adr;
		public int kyu_timer;
		public int btl_scr_ofs_x;
		public int btl_scr_ofs_x_sub;
		public int btl_scr_ofs_spd;
		public short cut_cen_idx;
		public short draw_counter;
		public short efe_req_idx_start;
		public sbyte alpha_mode;
		public sbyte back_shake;
		public sbyte pause_flg;
		public sbyte scr_bgm_set_flg;
		public sbyte system_key_wait;
		public bool gamIniFlg;
		public sbyte sprite_hanten_flg;
		public sbyte effect_data_num;
		public sbyte now_effect_draw_flg;
		public sbyte efe_chr_draw_flg;
		public sbyte wait_ofs;
		public sbyte draw_3d_flg;
		public sbyte effect_req_cnt;
		public int[] all_img = new int[256];
		public int[] analog_gage_x_w = new int[4];
		public int[] analog_gage_y_w = new int[4];
		public int[] sys_tex_font = new int[10];
		/// <summary>
		/// The five efe_buff_data arrays all have 200 entries.
		/// </summary>
		public short[] efe_buff_data_x = new short[200];
		public short[] efe_buff_data_y = new short[200];
		public short[] efe_buff_data_z = new short[200];
		public short[] efe_buff_data_flg = new short[200];
		public KeyOfs[] key_disp_ofs = new KeyOfs[11];
		public short[] one_draw_efe_idx = new short[35];
		public short[] efe_buff_data_efe_no = new short[200];
		// セーブメモリする変数構造体
		public int jyoutai_voice_chg;	// 状態「しんぴ」ボイス再生フラグ
		public int key_spr_not_draw_sv;	// キースプライト抽出用
		public int save_pat_chg;	// save画像表示切替
	}

	private class KeyOfs
	{
		public short ofsX;
		public short ofsY;
	}

	private class KeyPos
	{
		public short posX;
		public short posY;
		public short sizX;
		public short sizY;
		public short ofsX;
		public short ofsY;
		public short hitX;
		public short hitY;
		public short minX;
		public short minY;
		public short maxX;
		public short maxY;
		public short areaL;
		public short areaR;
		public short areaU;
		public short areaD;
		public short[] rendou;

		/// <summary>
		/// Every int is narrowed to short, so values outside the short range wrap. rendou keeps the
		/// caller's array reference.
		/// </summary>
		public KeyPos(int posX, int posY, int sizX, int sizY, int ofsX, int ofsY, int hitX, int hitY, int minX, int minY, int maxX, int maxY, int areaL, int areaR, int areaU, int areaD, short[] rendou)
		{
			this.posX = (short)posX;
			this.posY = (short)posY;
			this.sizX = (short)sizX;
			this.sizY = (short)sizY;
			this.ofsX = (short)ofsX;
			this.ofsY = (short)ofsY;
			this.hitX = (short)hitX;
			this.hitY = (short)hitY;
			this.minX = (short)minX;
			this.minY = (short)minY;
			this.maxX = (short)maxX;
			this.maxY = (short)maxY;
			this.areaL = (short)areaL;
			this.areaR = (short)areaR;
			this.areaU = (short)areaU;
			this.areaD = (short)areaD;
			this.rendou = rendou;
		}
	}

	private class FontStrReqPos
	{
		public float x;
		public float y;
		public float r;
		public float b;
		public Color col;
		public int flg;
		public string str;
		public int cx;
		public int cy;
		public int cw;
		public int ch;
		public int font_idx;
	}

	public class KATAMUKI
	{
		public float x;
		public float y;
		public float z;
		public int init_wait;

		/// <summary>
		/// Chained assignment sets x, y and z to 0.
		/// </summary>
		public KATAMUKI()
		{
			this.x = (this.y = (this.z = 0f));
			this.init_wait = 0;
		}
	}

	public class GameWork
	{
		public long analog_key_dir_flg;
		public long analog_key_dir_flg_old;
		public int analog_key_dir_idx;
		public int analog_key_dir_idx_old;
		public int key_deg;
		public int key_dis;
		public int analog_gage_x;
		public int analog_gage_y;
		public int analog_gage_x_w;
		public int analog_gage_y_w;
		public string msg;
		public long key_buff;
		public long key;
		public long key_trg;
		public int gameMode;
		public long up_key;

		/// <summary>
		/// Only the analog fields are set here, all to zero. The rest keep the C# defaults: 0 for
		/// numbers and null for msg.
		/// </summary>
		public GameWork()
		{
			this.analog_key_dir_flg = (this.analog_key_dir_flg_old = 0L);
			this.analog_key_dir_idx = (this.analog_key_dir_idx_old = 0);
			this.analog_gage_x = (this.analog_gage_y = (this.analog_gage_x_w = (this.analog_gage_y_w = 0)));
		}
	}

	/// <summary>
	/// Animation request values, with no initialisation of their own, so ani_name starts null.
	/// </summary>
	public class ObjAniReq
	{
		public int obj_idx;
		public int mode;
		public int wait;
		public float fade_time;
		public string ani_name;
	}
}
