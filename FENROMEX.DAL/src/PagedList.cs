/*
 * One page of a query's items, with the page index (counted from 1), the page size and the total
 * number of items in the whole query. The query must be ordered before it is paged.
 */
using System.Collections.Generic;
using System.Linq;

namespace FENROMEX.Contract
{
    /// <summary>
    /// 分页列表
    /// </summary>
    public class PagedList<T> : List<T>
    {
        /// <summary>
        /// 构造函数，读取第pageIndex页的数据
        /// </summary>
        /// <param name="source">已排序的查询</param>
        /// <param name="pageIndex">页码，从1开始</param>
        /// <param name="pageSize">每页条数</param>
        public PagedList(IQueryable<T> source, int pageIndex, int pageSize)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
            TotalItemCount = source.Count();
            AddRange(source.Skip((pageIndex - 1) * pageSize).Take(pageSize));
        }

        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get; private set; }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize { get; private set; }

        /// <summary>
        /// 总条数
        /// </summary>
        public int TotalItemCount { get; private set; }
    }

    /// <summary>
    /// 分页扩展方法
    /// </summary>
    public static class PagedListExtensions
    {
        /// <summary>
        /// 取查询的第pageIndex页
        /// </summary>
        public static PagedList<T> ToPagedList<T>(this IQueryable<T> source, int pageIndex, int pageSize)
        {
            return new PagedList<T>(source, pageIndex, pageSize);
        }
    }
}
