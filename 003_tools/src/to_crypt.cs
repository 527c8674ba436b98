using System;
using System.IO;
using System.Security.Cryptography;

namespace ns_tools {

	/// <summary>
	/// A file cipher: the file starts with id_utf (the UTF-8 bytes of id), then the IV and the encrypted data.
	/// Without an algorithm the data is written as it is (crypt_none).
	/// </summary>
	public class to_crypt {
		public readonly string id;
		public readonly byte[] id_utf;
		readonly Func<SymmetricAlgorithm> f_algorithm;
		readonly string pass;

		public to_crypt(string id, Func<SymmetricAlgorithm> f_algorithm, string pass) {
			this.id = id;
			this.id_utf = new ts_tools.tr_utf(id).utf;
			this.f_algorithm = f_algorithm;
			this.pass = pass;
		}

		SymmetricAlgorithm algorithm() {
			var a = f_algorithm();
			// The salt is the id's UTF-8 bytes. Ids shorter than 8 bytes get 8 zero bytes instead,
			// because Rfc2898DeriveBytes needs a salt of at least 8 bytes. The same pass and id
			// always give the same key.
			using (var kdf = new Rfc2898DeriveBytes(pass, id_utf.Length >= 8 ? id_utf : new byte[8], 1000)) {
				a.Key = kdf.GetBytes(a.KeySize / 8);
			}
			return a;
		}

		public byte[] encrypt(byte[] data) {
			if (f_algorithm == null) return (byte[])data.Clone();
			using (var a = algorithm())
			using (var ms = new MemoryStream()) {
				// Each call uses a fresh IV, written in front of the cipher text; decrypt reads it
				// back from there.
				a.GenerateIV();
				ms.Write(a.IV, 0, a.IV.Length);
				using (var cs = new CryptoStream(ms, a.CreateEncryptor(), CryptoStreamMode.Write)) {
					cs.Write(data, 0, data.Length);
				}
				return ms.ToArray();
			}
		}

		public byte[] decrypt(byte[] data) {
			if (f_algorithm == null) return (byte[])data.Clone();
			using (var a = algorithm()) {
				// The IV is one block long, e.g. 16 bytes for a 128-bit block. Data shorter than
				// that makes Array.Copy throw.
				int n_iv = a.BlockSize / 8;
				var iv = new byte[n_iv];
				Array.Copy(data, iv, n_iv);
				a.IV = iv;
				using (var dec = a.CreateDecryptor()) {
					return dec.TransformFinalBlock(data, n_iv, data.Length - n_iv);
				}
			}
		}
	}
}
