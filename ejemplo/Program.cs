/*
 * Runs a command-line demo that takes a text and a key and prints round trips through the AES,
 * hash, algorithm-based encryption and CRC-8 helpers of Dalrazo.Seguridad. Both arguments go
 * straight into each helper in turn, and any exception they throw is printed by its message and
 * gives exit code 1, the same code as missing arguments.
 */
using System;
using System.Text;
using Dalrazo.Seguridad;

namespace Ejemplo
{
    public static class Program
    {
        public static int Main(string[] p_args)
        {
            // Both text and key are required; any arguments after the second are ignored.
            if (p_args.Length < 2)
            {
                Console.WriteLine("Uso: dotnet run --project ejemplo -- \"<texto>\" \"<llave de 32 caracteres>\"");
                return 1;
            }

            var texto = p_args[0];
            var llave = p_args[1];
            try
            {
                // The same key is reused for AES and for the SHA256-based encryption further down.
                var aes = Criptografia.EncriptaAes(texto, llave);
                Console.WriteLine("AES: {0}", aes);
                Console.WriteLine("AES desencriptado: {0}", Criptografia.DesencriptaAes(aes, llave));

                var hash = Criptografia.GeneraHash(texto);
                Console.WriteLine("Hash: {0}", hash);
                Console.WriteLine("Hash válido: {0}", Criptografia.ValidaHash(texto, hash));

                var sha256 = Criptografia.Encripta(llave, texto, Criptografia.Algoritmo.SHA256);
                Console.WriteLine("SHA256: {0}", sha256);
                Console.WriteLine("SHA256 desencriptado: {0}", Criptografia.Desencripta(llave, sha256, Criptografia.Algoritmo.SHA256));

                // The checksum covers the UTF-8 bytes of the text and is printed as two hex
                // digits.
                var crc = new CRC8Calculator(CRC8_POLY.CRC8_CCITT).Checksum(texto, Encoding.UTF8);
                Console.WriteLine("CRC-8: 0x{0:X2}", crc);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
