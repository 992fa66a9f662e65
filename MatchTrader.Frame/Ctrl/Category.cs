namespace MatchTrader.Frame.Ctrl
{
    /// <summary>
    /// 品种分类条上的一项；Id 0 为全部品种
    /// </summary>
    public class Category
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
