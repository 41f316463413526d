/*
 * The base class of every entity that DbContextBase stores: each entity is keyed by a string ID.
 */
namespace FENROMEX.Contract
{
    /// <summary>
    /// 实体基类
    /// </summary>
    public abstract class Entity
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string ID { get; set; }
    }
}
