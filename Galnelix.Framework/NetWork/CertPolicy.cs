using System.Net;
using System.Security.Cryptography.X509Certificates;
namespace Galnelix.Framework.NetWork
{
    /// <summary>
    /// 类功能：信任证书类
    /// </summary>
    public class CertPolicy : ICertificatePolicy
    {
        /// <summary>
        /// 仅信任验证通过的证书
        /// </summary>
        /// <param name="srvPoint"></param>
        /// <param name="certificate"></param>
        /// <param name="request"></param>
        /// <param name="certificateProblem"></param>
        /// <returns></returns>
        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem)
        {
            // A zero problem code means the certificate passed the platform's own checks; any
            // nonzero code rejects the connection.
            return certificateProblem == 0;
        }
    }
}
