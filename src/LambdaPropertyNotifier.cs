using System;
using System.Linq.Expressions;

namespace BrataNex
{
    /// <summary>
    /// 以表达式通知属性变化
    /// </summary>
    public static class LambdaPropertyNotifier
    {
        /// <summary>
        /// 把表达式所指属性的名称交给通知方法
        /// </summary>
        /// <param name="lambda">属性表达式</param>
        /// <param name="notify">通知方法</param>
        public static void NotifyPropertyChanged<T>(Expression<Func<T>> lambda, Action<string> notify)
        {
            notify(((MemberExpression)lambda.Body).Member.Name);
        }
    }
}
