/*
 * Four notice kinds, numbered 0 to 3 in declaration order.
 */
namespace MatchServer.Model.Notices
{
    public enum NoticeType
    {
        CustomerNotice,
        ProductNotice,
        ProductDetailNotice,
        DeputeNotice
    }
}
