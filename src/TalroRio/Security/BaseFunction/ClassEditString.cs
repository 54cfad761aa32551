/*
 * Scrambles a string by inserting random letters and swapping its first two characters, and undoes
 * that scrambling; the public pair delegates to SequenceUp and SequenceDown.
 */
namespace TalroRio.Security.BaseFunction {
	/// <summary>
	/// 字段编辑处理类
	/// </summary>
	public class EditString {
		/// <summary>
		/// 字段加密
		/// </summary>
		/// <param name="str">未加密字记串</param>
		/// <returns>已加密字符串</returns>
		public static string SequenceEncrypting(string str) {
			return SequenceUp(str);
		}

		/// <summary>
		/// 字段解密
		/// </summary>
		/// <param name="str">已加密字符串</param>
		/// <returns>已解密字符串</returns>
		public static string SequenceDecrypting(string str) {
			return SequenceDown(str);
		}

		/// <summary>
		/// 字段加密
		/// </summary>
		/// <param name="str">未加密字记串</param>
		/// <returns>已加密字符串</returns>
		private static string SequenceUp(string str) {
			CreateString myCreateString = new CreateString();
			string myRandomStr = myCreateString.CreateCode(1);
			string myRandomStr2 = myCreateString.CreateCode(2);
			string myStr_a;
			string myCmpStr;
			string myStr_b;
			// For example "abcd" with random "XY" and "Z" becomes "XYbaZcd", three characters
			// longer; strings of two or fewer characters are wrapped as R+str+R instead.
			if (str.Length > 2) {
				myStr_a = str.Substring(0, 1);
				myCmpStr = str.Substring(1, 1);
				myStr_b = str.Substring(2, str.Length - 2);
				return myRandomStr2 + myCmpStr + myStr_a + myRandomStr + myStr_b;
			} else {
				return myRandomStr + str + myRandomStr;
			}
		}

		/// <summary>
		/// 字段解密
		/// </summary>
		/// <param name="str">已加密字符串</param>
		/// <returns>已解密字符串</returns>
		private static string SequenceDown(string str) {
			string myStr_a;
			string myCmpStr;
			string myStr_b;
			// Output of the long branch above is always over four characters, e.g. "XYbaZcd":
			// dropping "XY", swapping "ba" and skipping "Z" yields "abcd"; shorter input strips
			// one character from each end.
			if (str.Length > 4) {
				str = str.Substring(2, str.Length - 2);
				myStr_a = str.Substring(0, 1);
				myCmpStr = str.Substring(1, 1);
				myStr_b = str.Substring(3, str.Length - 3);
				return myCmpStr + myStr_a + myStr_b;
			} else {
				return str.Substring(1, str.Length - 2);
			}
		}
	}
}
