namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 智能笔（由<seealso cref="EquilPen"/>实现）
    /// </summary>
    public interface IEquilPen
    {
    }
}
