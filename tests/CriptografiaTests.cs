/*
 * Exercises the round trips of Criptografia: AES with a random or a given vector, hashing, and
 * encryption chosen by algorithm. Its llave and iv constants are internal so EncriptadorAesTests
 * can reuse them.
 */
using System;
using System.Text;
using Xunit;

namespace Dalrazo.Seguridad.Tests
{
    public class CriptografiaTests
    {
        /// <summary>
        /// The key is 32 characters long, the same length the demo program asks for, and the vector
        /// is 16 characters.
        /// </summary>
        internal const string llave = "0123456789abcdef0123456789abcdef";
        internal const string iv = "fedcba9876543210";

        [Fact]
        public void AesConVectorAleatorio()
        {
            var encriptado = Criptografia.EncriptaAes("Hola mundo", llave, 2);

            Assert.Equal("Hola mundo", Criptografia.DesencriptaAes(encriptado, llave, 2));
            // Encrypting the same text twice must give different output, which shows that a fresh
            // vector is used on each call.
            Assert.NotEqual(encriptado, Criptografia.EncriptaAes("Hola mundo", llave, 2));
            // Zero as the last argument must be rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => Criptografia.EncriptaAes("Hola mundo", llave, 0));
        }

        [Fact]
        public void AesConVectorDado()
        {
            var encriptado = Criptografia.EncriptaAes("Hola mundo", llave, iv, 2);

            // The string-vector and byte-vector overloads must agree when the bytes are the UTF-8
            // form of the string.
            Assert.Equal(encriptado, Criptografia.EncriptaAes("Hola mundo", llave, Encoding.UTF8.GetBytes(iv), 2));
            Assert.Equal("Hola mundo", Criptografia.DesencriptaAes(encriptado, llave, iv, 2));
        }

        [Fact]
        public void Hash()
        {
            var hash = Criptografia.GeneraHash("secreto");

            Assert.True(Criptografia.ValidaHash("secreto", hash));
            Assert.False(Criptografia.ValidaHash("otro", hash));
            // Hashing the same input twice must give different strings, yet each one still
            // validates.
            Assert.NotEqual(hash, Criptografia.GeneraHash("secreto"));
        }

        [Theory]
        [InlineData(Criptografia.Algoritmo.SHA256)]
        [InlineData(Criptografia.Algoritmo.SHA512)]
        public void EncriptaPorAlgoritmo(Criptografia.Algoritmo p_algoritmo)
        {
            var encriptado = Criptografia.Encripta("llave", "Hola mundo", p_algoritmo);

            Assert.Equal("Hola mundo", Criptografia.Desencripta("llave", encriptado, p_algoritmo));
            // A wrong key only has to give a different result; the test does not expect an
            // exception.
            Assert.NotEqual("Hola mundo", Criptografia.Desencripta("otra llave", encriptado, p_algoritmo));
        }
    }
}
