using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using TalroRio.Security.BaseFunction;

namespace TalroRio.Security.Cryptography {
	/// <summary>
	/// Cryptography class. Static functions used to encrypt and decrypt strings.
	/// </summary>
	public class Cryptography {
		/// <summary>
		/// One algorithm instance is shared by all threads. The last selected algorithm persists,
		/// and plain Encrypting/Decrypting use it.
		/// </summary>
		private static SymmetricAlgorithm mobjCryptoService;
		// mobjCryptoService 为各线程共用，加解密及切换算法时须先取得此锁
		private static readonly object mobjCryptoLock = new object();

		#region 全局函数
		/// <summary>
		/// 加强型加密类
		/// </summary>
		/// <param name="str">需加密的字符串</param>
		/// <param name="key">密钥</param>
		/// <returns>已加密字符串</returns>
		public static string StrengthEncrypting(string str, string key) {
			lock (mobjCryptoLock) {
				// The two layers run DES, then Rijndael, then SequenceEncrypting.
				// StrengthDecrypting must undo them in exactly the reverse order.
				ChangeCryptoType(ISCTypeEnum.CryptographyType.DES);
				str = Encrypting(str, key);
				ChangeCryptoType(ISCTypeEnum.CryptographyType.Rijndael);
				str = Encrypting(str, key);
				return EditString.SequenceEncrypting(str);
			}
		}

		/// <summary>
		/// 加强型解密类
		/// </summary>
		/// <param name="str">需解密的字符串</param>
		/// <param name="key">密钥</param>
		/// <returns>已解密字符串</returns>
		public static string StrengthDecrypting(string str, string key) {
			lock (mobjCryptoLock) {
				str = EditString.SequenceDecrypting(str);
				ChangeCryptoType(ISCTypeEnum.CryptographyType.Rijndael);
				str = Decrypting(str, key);
				ChangeCryptoType(ISCTypeEnum.CryptographyType.DES);
				str = Decrypting(str, key);
				// Leaves Rijndael selected, the same state StrengthEncrypting ends in.
				ChangeCryptoType(ISCTypeEnum.CryptographyType.Rijndael);
				return str;
			}
		}

		/// <summary>
		/// Changes the provider for Encryption
		/// </summary>
		/// <param name="NetSelected">ENumID</param>
		public static void ChangeCryptoType(ISCTypeEnum.CryptographyType NetSelected) {
			// Monitor locks are reentrant, so calls from inside StrengthEncrypting do not
			// deadlock. Other enum values keep the current algorithm.
			lock (mobjCryptoLock) {
				switch (NetSelected) {
					case ISCTypeEnum.CryptographyType.DES:
						mobjCryptoService = new DESCryptoServiceProvider();
						break;
					case ISCTypeEnum.CryptographyType.Rijndael:
						mobjCryptoService = new RijndaelManaged();
						break;
				}
			}
		}

		public static void ChangeCryptoType(SymmetricAlgorithm ServiceProvider) {
			lock (mobjCryptoLock) {
				mobjCryptoService = ServiceProvider;
			}
		}

		/// <summary>
		/// Gets a key from a string. Used in the encryption or decryption process.
		/// </summary>
		/// <param name="Key">Key to convert to a legal Key.</param>
		private static byte[] GetLegalKey(string Key) {
			string sTemp;
			if (mobjCryptoService.LegalKeySizes.Length > 0) {
				// Rijndael sizes are 128 to 256 bits in 64-bit steps, so a 20-char key (160 bits)
				// rounds up to 192 bits, i.e. 24 bytes. DES allows only 64 bits, i.e. 8 bytes.
				int lessSize=0, moreSize=mobjCryptoService.LegalKeySizes[0].MinSize;
				// key sizes are in bits; a key longer than the largest legal size is cut to it
				while (Key.Length*8 > moreSize && moreSize < mobjCryptoService.LegalKeySizes[0].MaxSize) {
					lessSize = moreSize;
					moreSize += mobjCryptoService.LegalKeySizes[0].SkipSize;
				}
				// Short keys are padded with spaces. In ASCII encoding, each non-ASCII character
				// becomes '?'.
				sTemp = Key.PadRight(moreSize/8, ' ').Substring(0, moreSize/8);
			} else
				sTemp = Key;
			// convert the secret key to byte array
			return ASCIIEncoding.ASCII.GetBytes(sTemp);
		}

		/// <summary>
		/// Sets a CryptoServiceProvider instance if required.
		/// </summary>
		private static void SetmobjCryptoService() {
			if (null == mobjCryptoService)
				mobjCryptoService = new RijndaelManaged();
		}

		/// <summary>
		/// Used to encrypt. 
		/// </summary>
		/// <param name="Source">String to encrypt.</param>
		/// <param name="Key">Key used to encrypt with.</param>
		/// <returns>Encrypted string.</returns>
		public static string Encrypting(string Source, string Key) {
			lock (mobjCryptoLock) {
				SetmobjCryptoService();
				byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(Source);
				MemoryStream ms = new MemoryStream();
				// With Rijndael's 128-bit block the IV is the first 16 key bytes. With DES's
				// 64-bit block it is the whole 8-byte key.
				byte[] bytes = GetLegalKey(Key);
				mobjCryptoService.Key = bytes;
				// the IV is the key's first block
				mobjCryptoService.IV = bytes.Take(mobjCryptoService.BlockSize/8).ToArray();
				using (ICryptoTransform encrypto = mobjCryptoService.CreateEncryptor())
				using (CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write)) {
					cs.Write(bytIn, 0, bytIn.Length);
					cs.FlushFinalBlock();
					// GetBuffer returns the whole internal array, which can be longer than the
					// data, so only ms.Length bytes are encoded.
					byte[] bytOut = ms.GetBuffer();
					int i = (int)ms.Length;
					// convert into Base64 so that the result can be used in xml
					return System.Convert.ToBase64String(bytOut, 0, i);
				}
			}
		}

		/// <summary>
		/// Used to decrypt.
		/// </summary>
		/// <param name="Source">String to decrypt.</param>
		/// <param name="Key">Key to decrypt with.</param>
		/// <returns>A decrypted string</returns>
		public static string Decrypting(string Source, string Key) {
			lock (mobjCryptoLock) {
				SetmobjCryptoService();
				// convert from Base64 to binary
				byte[] bytIn = System.Convert.FromBase64String(Source);
				MemoryStream ms = new MemoryStream(bytIn, 0, bytIn.Length);
				// set the private key
				byte[] bytes = GetLegalKey(Key);
				mobjCryptoService.Key = bytes;
				mobjCryptoService.IV = bytes.Take(mobjCryptoService.BlockSize/8).ToArray();
				using (ICryptoTransform encrypto = mobjCryptoService.CreateDecryptor()) {
					CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Read);
					// StreamReader defaults to UTF-8, matching the encoding used in Encrypting.
					using (StreamReader sr = new StreamReader(cs))
						return sr.ReadToEnd();
				}
			}
		}
		#endregion
	}
}
