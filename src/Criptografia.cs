using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dalrazo.Seguridad
{
    public static class Criptografia
    {
        #region [ Encriptación con AES ]

        /// <summary>
        /// Realiza una encriptación a partir de la llave y el vector de inicialización usando el algoritmo AES en modo CBC.
        /// El vector es generado aleatoriamente.
        /// </summary>
        /// <param name="p_valor">Texto a encriptar</param>
        /// <param name="p_llave">Texto que será usado para generar la llave</param>
        /// <param name="p_bucles">Número de bucles de encriptación, por defecto será uno</param>
        public static string EncriptaAes(string p_valor, string p_llave, int p_bucles = 1)
        {
            // The IV is 16 random bytes, one AES block. The output is Base64 of the 16 IV bytes
            // followed by the ciphertext, and DesencriptaAes(string, string, int) expects exactly
            // that layout.
            byte[] iv = new byte[16];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(iv);

            // When p_bucles > 1, every round uses this same IV.
            var encrypted = Convert.FromBase64String(EncriptaAes(p_valor, p_llave, iv, p_bucles));
            var buffer = new byte[16 + encrypted.Length];
            Array.Copy(iv, 0, buffer, 0, 16);
            Array.Copy(encrypted, 0, buffer, 16, encrypted.Length);
            return Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// Realiza una encriptación a partir de la llave y el vector de inicialización usando el algoritmo AES en modo CBC.
        /// </summary>
        /// <param name="p_valor">Texto a encriptar</param>
        /// <param name="p_llave">Texto que será usado para generar la llave</param>
        /// <param name="p_iv">Texto que será usado para generar el vector de inicialización</param>
        /// <param name="p_bucles">Número de bucles de encriptación, por defecto será uno</param>
        public static string EncriptaAes(string p_valor, string p_llave, string p_iv, int p_bucles = 1)
        {
            // The UTF-8 bytes of p_iv must total exactly 16 for AES. Sixteen ASCII characters give
            // 16 bytes, but any non-ASCII character takes more than one byte.
            var iv = Encoding.UTF8.GetBytes(p_iv);
            return EncriptaAes(p_valor, p_llave, iv, p_bucles);
        }

        /// <summary>
        /// Realiza una encriptación a partir de la llave y el vector de inicialización usando el algoritmo AES en modo CBC.
        /// </summary>
        /// <param name="p_valor">Texto a encriptar</param>
        /// <param name="p_llave">Texto que será usado para generar la llave</param>
        /// <param name="p_iv">Bytes que serán usados como vector de inicialización</param>
        /// <param name="p_bucles">Número de bucles de encriptación, por defecto será uno</param>
        public static string EncriptaAes(string p_valor, string p_llave, byte[] p_iv, int p_bucles = 1)
        {
            if (p_bucles < 1)
            {
                throw new ArgumentException("Los bucles deben ser al menos 1", nameof(p_bucles));
            }

            // Aes accepts keys of 16, 24 or 32 bytes. For example, 32 ASCII characters give
            // AES-256. Any other byte length throws when the key is assigned.
            var llaveBytes = Encoding.UTF8.GetBytes(p_llave);
            var texto = p_valor;
            for (int i = 0; i < p_bucles; i++)
            {
                // Each round encrypts the Base64 text of the previous round, so the output grows:
                // padding up to a 16-byte multiple, then about 4/3 for Base64.
                texto = Convert.ToBase64String(EncriptaAes(texto, llaveBytes, p_iv));
            }
            return texto;
        }

        /// <summary>
        /// Realiza una encriptación a partir de la llave y el vector de inicialización usando el algoritmo AES en modo CBC.
        /// </summary>
        /// <param name="p_valor">Texto a encriptar</param>
        /// <param name="p_llave">Bytes que serán usados como llave</param>
        /// <param name="p_iv">Bytes que serán usados como vector de inicialización</param>
        public static byte[] EncriptaAes(string p_valor, byte[] p_llave, byte[] p_iv)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = p_llave;
                aes.IV = p_iv;

                // Mode and padding are left at the Aes defaults, CBC and PKCS7, and decryption
                // relies on the same defaults.
                using (ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                {
                    // Create the streams used for encryption.
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {

                            // Disposing the writer flushes it and closes the CryptoStream, which
                            // writes the final padded block. ToArray must therefore run after this
                            // block closes, or the last block is missing.
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                swEncrypt.Write(p_valor);
                            }

                            // MemoryStream.ToArray still works after the stream has been closed.
                            return msEncrypt.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Realiza una desencriptación a partir de la llave y el vector de inicialización usando el algoritmo AES en modo CBC.
        /// El vector es extraido de los primeros 16 caracteres
        /// </summary>
        /// <param name="p_valor">Texto a desencriptar</param>
        /// <param name="p_llave">Texto que será usado para generar la llave</param>
        /// <param name="p_bucles">Número de bucles de desencriptación, por defecto será uno</param>
        public static string DesencriptaAes(string p_valor, string p_llave, int p_bucles = 1)
        {
            // The decoded input must hold at least 16 bytes, because the first 16 are the IV. With
            // fewer bytes the computed length is negative and the array allocation throws.
            var encrypted = Convert.FromBase64String(p_valor);
            var iv = new byte[16];
            var texto = new byte[encrypted.Length - 16];
            Array.Copy(encrypted, 0, iv, 0, 16);
            Array.Copy(encrypted, 16, texto, 0, texto.Length);
            // The bytes are re-encoded to Base64 because each decryption round takes Base64 text.
            var base64Texto = Convert.ToBase64String(texto);
            return DesencriptaAes(base64Texto, p_llave, iv, p_bucles);
        }

        /// <summary>
        /// Realiza una desencriptación a partir de la llave y el vector de inicialización usando el algoritmo AES en modo CBC.
        /// </summary>
        /// <param name="p_valor">Texto a desencriptar</param>
        /// <param name="p_llave">Texto que será usado para generar la llave</param>
        /// <param name="p_iv">Texto que será usado para generar el vector de inicialización</param>
        /// <param name="p_bucles">Número de bucles de desencriptación, por defecto será uno</param>
        public static string DesencriptaAes(string p_valor, string p_llave, string p_iv, int p_bucles = 1)
        {
            var iv = Encoding.UTF8.GetBytes(p_iv);
            return DesencriptaAes(p_valor, p_llave, iv, p_bucles);
        }

        /// <summary>
        /// Realiza una desencriptación a partir de la llave y el vector de inicialización usando el algoritmo AES en modo CBC.
        /// </summary>
        /// <param name="p_valor">Texto a desencriptar</param>
        /// <param name="p_llave">Texto que será usado para generar la llave</param>
        /// <param name="p_iv">Bytes que serán usados como vector de inicialización</param>
        /// <param name="p_bucles">Número de bucles de desencriptación, por defecto será uno</param>
        public static string DesencriptaAes(string p_valor, string p_llave, byte[] p_iv, int p_bucles = 1)
        {
            if (p_bucles < 1)
            {
                throw new ArgumentException("Los bucles deben ser al menos 1", nameof(p_bucles));
            }

            var llaveBytes = Encoding.UTF8.GetBytes(p_llave);
            var texto = p_valor;
            // p_bucles must equal the count used to encrypt. Each round yields the Base64 text
            // that the matching encryption round produced.
            for (int i = 0; i < p_bucles; i++)
            {
                texto = DesencriptaAes(texto, llaveBytes, p_iv);
            }
            return texto;
        }

        /// <summary>
        /// Realiza una desencriptación a partir de la llave y el vector de inicialización usando el algoritmo AES en modo CBC.
        /// </summary>
        /// <param name="p_valor">Texto a desencriptar</param>
        /// <param name="p_llave">Bytes que serán usados como llave</param>
        /// <param name="p_iv">Bytes que serán usados como vector de inicialización</param>
        public static string DesencriptaAes(string p_valor, byte[] p_llave, byte[] p_iv)
        {
            var buffer = Convert.FromBase64String(p_valor);

            using (Aes aes = Aes.Create())
            {
                aes.Key = p_llave;
                aes.IV = p_iv;

                using (ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                {
                    using (MemoryStream ms = new MemoryStream(buffer))
                    {
                        using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                        {
                            // StreamWriter writes UTF-8 without a BOM, and StreamReader defaults
                            // to UTF-8, so the text round-trips.
                            using (StreamReader reader = new StreamReader(cs))
                            {
                                return reader.ReadToEnd();
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region [ Hash ]

        public static string GeneraHash(string p_valor)
        {
            // A fresh 16-byte salt per call makes equal inputs produce different hashes.
            byte[] salt = new byte[16];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(salt);
            return GeneraHash(p_valor, salt);
        }

        public static string GeneraHash(string p_valor, byte[] p_salt)
        {
            // Rfc2898DeriveBytes uses HMAC-SHA1 by default, and 20 bytes matches the SHA-1 output
            // size. The stored value is 16 salt bytes followed by 20 hash bytes, 36 bytes or 48
            // Base64 characters. Only the first 16 salt bytes are stored, so a salt of any other
            // length cannot be validated later.
            using (var pbkdf2 = new Rfc2898DeriveBytes(p_valor, p_salt, 100000))
            {
                var hash = pbkdf2.GetBytes(20);
                var buffer = new byte[36];
                Array.Copy(p_salt, 0, buffer, 0, 16);
                Array.Copy(hash, 0, buffer, 16, 20);
                return Convert.ToBase64String(buffer);
            }
        }

        static byte[] ExtraeSalt(string p_hash)
        {
            // This assumes the 36-byte layout written by GeneraHash.
            var buffer = Convert.FromBase64String(p_hash);
            var salt = new byte[16];
            Array.Copy(buffer, 0, salt, 0, 16);
            return salt;
        }

        public static bool ValidaHash(string p_valor, string p_hash)
        {
            var salt = ExtraeSalt(p_hash);
            var newHash = GeneraHash(p_valor, salt);
            // The comparison covers the whole Base64 string, salt included.
            return newHash.Equals(p_hash);
        }

        #endregion

        #region [ Encriptación por algoritmo ]

        public enum Algoritmo { SHA256, SHA512 }

        /// <summary>
        /// Each lookup creates a new hasher, which CalculaHash disposes after a single use.
        /// </summary>
        static readonly Dictionary<Algoritmo, Func<HashAlgorithm>> algoritmos = new Dictionary<Algoritmo, Func<HashAlgorithm>> {
            { Algoritmo.SHA256, () => new SHA256Managed() },
            { Algoritmo.SHA512, () => new SHA512Managed() }
        };

        public static string Encripta(string p_llave, string p_texto, Algoritmo p_algoritmo = Algoritmo.SHA256)
        {
            // An Algoritmo value missing from the dictionary throws KeyNotFoundException.
            var hasher = algoritmos[p_algoritmo];
            var hash = CalculaHash(p_llave, hasher);
            // The key bytes are the ASCII characters of the lowercase hex digest: 64 bytes for
            // SHA256 and 128 for SHA512. Every key byte is therefore a digit or a letter a–f.
            var llave = Encoding.UTF8.GetBytes(hash);
            var bytesTexto = Encoding.UTF8.GetBytes(p_texto);
            // XOR is its own inverse, so Desencripta applies the same operation with the same key
            // bytes.
            var encriptado = Combina(
                bytesTexto,
                llave,
                (p_byteTexto, p_byteHash) => (byte)(p_byteTexto ^ p_byteHash)
            );
            return Convert.ToBase64String(encriptado);
        }

        public static string Desencripta(string p_llave, string p_encriptado, Algoritmo p_algoritmo = Algoritmo.SHA256)
        {
            var hasher = algoritmos[p_algoritmo];
            var hash = CalculaHash(p_llave, hasher);
            var encriptado = Convert.FromBase64String(p_encriptado);
            var llave = Encoding.UTF8.GetBytes(hash);
            var texto = Combina(
                encriptado,
                llave,
                (p_byteCombinado, p_byteHash) => (byte)(p_byteCombinado ^ p_byteHash)
            );
            // The original text comes back only when both the key text and the algorithm match the
            // ones used to encrypt.
            return Encoding.UTF8.GetString(texto);
        }

        delegate byte Selector(byte p_byte, byte p_byteLlave);

        static byte[] Combina(byte[] p_bytes, byte[] p_bytesLlave, Selector p_selector)
        {
            var resultado = new byte[p_bytes.Length];
            for (var i = 0; i < p_bytes.Length; i++)
            {
                var valor = p_bytes[i];
                // The key repeats cyclically. For a 64-byte key, byte 70 of the input uses key
                // byte 6. The key must be non-empty, which a hex digest always is. An empty input
                // returns an empty array.
                var llave = p_bytesLlave[i % p_bytesLlave.Length];
                resultado[i] = p_selector(valor, llave);
            }
            return resultado;
        }

        #endregion

        static string CalculaHash(string p_texto, Func<HashAlgorithm> p_algoritmo)
        {
            var bytesTexto = Encoding.UTF8.GetBytes(p_texto);
            byte[] bytesHash;
            using (var encriptador = p_algoritmo())
            {
                bytesHash = encriptador.ComputeHash(bytesTexto);
            }
            var hash = "";
            foreach (var b in bytesHash)
            {
                // Each byte becomes two lowercase hex digits, for example 0x0A becomes "0a".
                hash += $"{b:x2}";
            }
            return hash;
        }
    }
}
