/*
 * Builds codes of n pseudo-random characters for the string-scrambling step.
 */
using System;

namespace TalroRio.Security.BaseFunction {
	/// <summary>
	/// 随机码处理类
	/// </summary>
	public class CreateString {
		#region 不带重复的随机码
		/// <summary>
		/// 创建不带重复的随机码
		/// </summary>
		/// <param name="n">字码个数</param>
		/// <returns>随机码字串</returns>
		public string CreateCode(int n) {
			char wChar;
			System.Random rm = new Random();
			string myStr = string.Empty;
			for (int i=0; i<n; i++) {
				// Next excludes 122, so codes run 65 ('A') to 121 ('y'), including the punctuation
				// between 'Z' and 'a'.
				wChar = (char)(rm.Next(65, 122));
				myStr = myStr + wChar;
				System.Threading.Thread.Sleep(1);       //加1毫秒延迟
			}
			return myStr;
		}
		#endregion
	}
}
