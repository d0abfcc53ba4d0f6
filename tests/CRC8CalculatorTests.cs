/*
 * Tests the CCITT CRC-8 calculator on the conventional check input, through both the string and
 * byte-array overloads, and checks that null is rejected.
 */
using System;
using System.Text;
using Xunit;

namespace Dalrazo.Seguridad.Tests
{
    public class CRC8CalculatorTests
    {
        [Fact]
        public void Checksum()
        {
            var calculador = new CRC8Calculator(CRC8_POLY.CRC8_CCITT);

            Assert.Equal(0xF4, calculador.Checksum("123456789", Encoding.ASCII));
            Assert.Equal(0xF4, calculador.Checksum(Encoding.ASCII.GetBytes("123456789")));
            // The cast sends null to the byte-array overload.
            Assert.Throws<ArgumentNullException>(() => calculador.Checksum((byte[])null));
        }
    }
}
