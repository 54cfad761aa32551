namespace TalroRio.Security.Cryptography{
	/// <summary>
	/// 密码加密方式类型
	/// </summary>
	public class ISCTypeEnum{
		/// <summary>
		/// 密码加密方式
		/// </summary>
		public enum PwdType{
			///<summary>无加密方式</summary>
			None,
			///<summary>强加密方式</summary>
			StrengthDecrypting, 
			///<summary>一般加密方式</summary>
			Decrypting 
		}
		/// <summary>
		/// 类库加密方式
		/// </summary>
		public enum CryptographyType {
			///<summary>数据加密标准算法</summary>
			DES,
			///<summary>Rijndael 对称加密算法</summary>
            Rijndael
		}
	}
}
