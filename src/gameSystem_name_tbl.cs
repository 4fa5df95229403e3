/*
 * Builds the name-entry character string in a fixed order, ASCII letters, digits and punctuation,
 * then hiragana, katakana, full-width letters and fifteen kanji, so a kind index maps straight to
 * one character.
 */
using System.Text;

public partial class gameSystem
{
	//-----------------------------
	// 名前入力の文字表
	//  ConsoleTextInput_GetInputInfo の種類の範囲ごと:
	//  0～25 英大文字, 26～51 英小文字, 52～66 数字と記号, 67～147 ひらがな (全角),
	//  148～228 カタカナ, 229～252 全角英大文字, 253～276 全角英小文字, 277～ 漢字
	//-----------------------------
	private static string name_str_tbl_make()
	{
		StringBuilder sb = new StringBuilder();
		int i;
		for (i = 0; i < 26; i++)
		{
			sb.Append((char)('A' + i));
		}
		for (i = 0; i < 26; i++)
		{
			sb.Append((char)('a' + i));
		}
		sb.Append("0123456789.,-!?");
		for (i = 0; i < 81; i++)
		{
			// Each run is consecutive code points from a block start: index 67 is U+3041 and index
			// 147 is U+3091.
			sb.Append((char)(0x3041 + i));
		}
		for (i = 0; i < 81; i++)
		{
			sb.Append((char)(0x30a1 + i));
		}
		for (i = 0; i < 24; i++)
		{
			sb.Append((char)(0xff21 + i));
		}
		for (i = 0; i < 24; i++)
		{
			sb.Append((char)(0xff41 + i));
		}
		for (i = 0; i < 15; i++)
		{
			sb.Append((char)(0x4e00 + i));
		}
		return sb.ToString();
	}
}
