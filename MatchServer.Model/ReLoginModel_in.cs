/*
 * Input model for re-login that carries one required field, SignStr.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;
    using Galnelix.Framework.WinFormMVC.Foundation;
    using System.Runtime.CompilerServices;

    public class ReLoginModel_in : ModelInBase
    {
        [Required]
        public string SignStr { get; set; }
    }
}
