/*
 * Builds a self-signed RSA certificate and exports it as password-protected PKCS#12 bytes. The
 * test then checks that CertificadoX509.ObtenerCertificado loads it both from those bytes and from
 * a temporary file holding them. A wrong password must raise a plain Exception whose message
 * starts with "Error al cargar el certificado".
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Dalrazo.Seguridad.Tests
{
    public class CertificadoX509Tests
    {
        [Fact]
        public void ObtenerCertificado()
        {
            byte[] pfx;
            using (var rsa = RSA.Create(2048))
            {
                var solicitud = new CertificateRequest("CN=Prueba", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                // The one-day validity starting now keeps the certificate current while the test
                // runs.
                using (var certificado = solicitud.CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1)))
                    pfx = certificado.Export(X509ContentType.Pkcs12, "clave");
            }
            var ruta = Path.GetTempFileName();
            File.WriteAllBytes(ruta, pfx);
            try
            {
                Assert.Equal("CN=Prueba", CertificadoX509.ObtenerCertificado(pfx, "clave").Subject);
                Assert.Equal("CN=Prueba", CertificadoX509.ObtenerCertificado(ruta, "clave").Subject);
                var ex = Assert.Throws<Exception>(() => CertificadoX509.ObtenerCertificado(pfx, "incorrecta"));
                Assert.StartsWith("Error al cargar el certificado", ex.Message);
            }
            finally
            {
                // Deleting in finally removes the temporary file even when an assertion fails.
                File.Delete(ruta);
            }
        }
    }
}
