/*
 * Loads an X509Certificate2 with its password from raw bytes or a file path, and both overloads
 * report failure the same way.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Dalrazo.Seguridad
{
    public class CertificadoX509
    {
        public static X509Certificate2 ObtenerCertificado(byte[] p_contenido, string p_password)
        {
            try
            {
                return new X509Certificate2(p_contenido, p_password);
            }
            catch (Exception ex)
            {
                // Any load error becomes a plain Exception that carries only the inner message, so
                // callers cannot catch it by its original type.
                throw new Exception(string.Format("Error al cargar el certificado: {0}", ex.Message));
            }
        }

        public static X509Certificate2 ObtenerCertificado(string p_rutaArchivo, string p_password)
        {
            try
            {
                return new X509Certificate2(p_rutaArchivo, p_password);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al cargar el certificado: {0}", ex.Message));
            }
        }
    }
}
