using System;
using System.Windows.Markup;
using System.Windows;

namespace FenroVia.SyvaNo.ViewModels.MvvmFrame
{
    /// <summary>
    /// 事件聚合器
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// 订阅事件,使得当前对象时只能对自己发送的消息响应的
        /// </summary>
        /// <typeparam name="T">消息类型</typeparam>
        /// <param name="subscriber">订阅者</param>
        /// <param name="handler">消息响应行为</param>
        void Subscribe<T>(object subscriber, Action<T> handler);
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <typeparam name="TSent"></typeparam>
        /// <param name="data"></param>
        void Publish<TSent>(TSent data);
        /// <summary>
        /// 向type类型发送消息
        /// </summary>
        /// <typeparam name="TSent"></typeparam>
        /// <param name="data"></param>
        /// <param name="type"></param>
        void Publish<TSent>(TSent data, Type type);
        /// <summary>
        /// 订阅带返回值的事件
        /// </summary>
        /// <typeparam name="TSent">接收的参数类型</typeparam>
        /// <typeparam name="TBack">返回值类型</typeparam>
        /// <param name="subscriber">发送者</param>
        /// <param name="handler">消息响应行为</param>
        void Subscribe<TSent, TBack>(object subscriber, Func<TSent, TBack> handler);
        /// <summary>
        /// 发布消息
        /// </summary>
        /// <typeparam name="TSent"></typeparam>
        /// <typeparam name="TBack"></typeparam>
        /// <param name="data"></param>
        /// <param name="callback"></param>
        void Publish<TSent, TBack>(TSent data, Action<TBack> callback);
        /// <summary>
        /// 同TSent，type,只有订阅了TSent消息的同时，还必须是type类型的消息，才会被触发
        /// </summary>
        /// <typeparam name="TSent"></typeparam>
        /// <typeparam name="TBack"></typeparam>
        /// <param name="data"></param>
        /// <param name="type"></param>
        /// <param name="callback"></param>
        void Publish<TSent, TBack>(TSent data, Type type, Action<TBack> callback);
        /// <summary>
        /// 取消订阅
        /// </summary>
        /// <param name="subscriber"></param>
        void Unsubscribe(object subscriber);

        /// <summary>
        /// Unlike Unsubscribe(object), this overload takes a message type and has no summary of its
        /// own.
        /// </summary>
        void Unsubscribe<T>(object subscriber);

        /// <summary>
        /// 清空所有事件
        /// </summary>

        void Cleanup();
        /// <summary>
        /// 只清空发布类型的事件
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// 数据初始化完成事件代理
    /// </summary>
    /// <param name="param">传递的参数</param>
    public delegate void InitDataCompleteEvent(object param);

    /// <summary>
    /// 参数转换器
    /// </summary>
    public interface IEventArgsConverter
    {
        /// <summary>
        /// 值类型转换
        /// </summary>
        /// <param name="value">要转换的类型</param>
        /// <param name="parameter">要传入的参数</param>
        /// <returns>转换后的类型</returns>
        object Convert(object value, object parameter);
    }
}
