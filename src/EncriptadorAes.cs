/*
 * Keeps a fixed key, IV and pass count and runs AES through Criptografia that many times, each
 * pass encrypting the previous pass's Base64 text. Desencripta reverses Encripta only with the
 * same three values.
 */
using System;

namespace Dalrazo.Seguridad
{
    public class EncriptadorAes
    {
        private readonly string llave;
        private readonly string iv;
        private readonly int bucles;

        public EncriptadorAes(string p_llave, string p_iv, int p_bucles)
        {
            // Lengths count chars, yet the key and IV are UTF-8 encoded later, so only ASCII text
            // gives the 32-byte key and 16-byte IV.
            if (!(p_llave.Length == 32)) throw new ArgumentException("p_llave debe ser de una longituda de 32 caracteres");
            if (!(p_iv.Length == 16)) throw new ArgumentException("p_iv debe ser de una longituda de 16 caracteres");
            if (!(p_bucles > 0)) throw new ArgumentException("p_bucles debe ser un entero positivo");

            llave = p_llave;
            iv = p_iv;
            bucles = p_bucles;
        }

        public string Encripta(string p_valor)
        {
            var valor = p_valor;
            for (int i = 0; i < bucles; i++)
            {
                valor = Criptografia.EncriptaAes(valor, llave, iv);
            }
            return valor;
        }

        public string Desencripta(string p_valor)
        {
            var valor = p_valor;
            for (int i = 0; i < bucles; i++)
            {
                valor = Criptografia.DesencriptaAes(valor, llave, iv);
            }
            return valor;
        }
    }
}
