/*
 * Computes an 8-bit CRC over bytes or encoded text using a 256-entry lookup table built from a
 * chosen polynomial. The constructor builds the table once with GenerateTable. Each Checksum call
 * then folds every input byte through that table, starting from zero and with no final XOR.
 */
using System;
using System.Text;

namespace Dalrazo.Seguridad
{
    public class CRC8Calculator
    {
        public byte[] table = new byte[256];

        /// <summary>
        /// The chosen encoding decides the bytes, so the same text can give different checksums
        /// under different encodings.
        /// </summary>
        public byte Checksum(string p_texto, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(p_texto);
            return Checksum(bytes);
        }

        public byte Checksum(params byte[] val)
        {

            if (val == null)
                throw new ArgumentNullException("val");

            byte crc = 0;
            foreach (var b in val)
            {
                // Entry crc ^ b holds the register after eight shift steps, so one lookup handles
                // a whole byte. Indexes span 0 to 255, so a replacement Table needs 256 entries.
                // An empty array returns 0.
                crc = table[crc ^ b];
            }
            return crc;
        }

        /// <summary>
        /// Tabla calculada de antemano para un polynomial
        /// </summary>
        public byte[] Table
        {
            get
            {
                return table;
            }
            set
            {
                table = value;
            }
        }

        /// <summary>
        /// Recibe el polynomial y calcula la tabla
        /// </summary>
        public byte[] GenerateTable(CRC8_POLY polynomial)
        {
            byte[] csTable = new byte[256];

            for (int i = 0; i < 256; ++i)
            {
                int curByte = i;
                for (int j = 0; j < 8; ++j)
                {
                    if ((curByte & 0x80) != 0)
                    {
                        // Bits shifted above bit 7 are dropped by the final cast. With 0x07, i = 1
                        // reaches 0x80 after seven steps, then 0x100 ^ 0x07 stores 0x07.
                        curByte = (curByte << 1) ^ (int)polynomial;
                    }
                    else
                    {
                        curByte <<= 1;
                    }
                }
                csTable[i] = (byte)curByte;
            }
            return csTable;
        }

        public CRC8Calculator(CRC8_POLY polynomial)
        {
            table = GenerateTable(polynomial);
        }
    }

    public enum CRC8_POLY
    {
        CRC8 = 0xD5,
        CRC8_CCITT = 0x07,
        CRC8_DALLAS_MAXIM = 0x31,
        CRC8_SAE_J1850 = 0x1D,
        CRC_8_WCDMA = 0x9B
    }
}
