/*
 * Checks that EncriptadorAes, built once from key, vector and a third argument, round-trips text
 * and gives exactly the output of Criptografia.EncriptaAes for the same inputs.
 */
using System;
using Xunit;

namespace Dalrazo.Seguridad.Tests
{
    public class EncriptadorAesTests
    {
        const string llave = CriptografiaTests.llave;
        const string iv = CriptografiaTests.iv;

        [Fact]
        public void EncriptaYDesencripta()
        {
            var encriptador = new EncriptadorAes(llave, iv, 3);
            var encriptado = encriptador.Encripta("Hola mundo");

            Assert.Equal("Hola mundo", encriptador.Desencripta(encriptado));
            Assert.Equal(Criptografia.EncriptaAes("Hola mundo", llave, iv, 3), encriptado);
            // A five-character key must be refused at construction.
            Assert.Throws<ArgumentException>(() => new EncriptadorAes("corta", iv, 3));
        }
    }
}
