/*
 * Output model that pairs a referrer id with one referral's id, name and real name.
 */
namespace MatchServer.Model
{
    using Galnelix.Framework.WinFormMVC;

    public class ReferrerModel_out : ModelOutBase
    {
        public int RefererId { get; set; }

        public int ReferralId { get; set; }

        public string ReferralName { get; set; }

        public string ReferralRealName { get; set; }
    }
}
