/*
 * The contract for a named unit of work that can be started, asked to stop and reset, and that
 * reports its lifecycle, alerts and progress through events. The inherited interfaces add
 * property-change notification, cloning, disposal and custom XML serialization.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BrataNex
{
    /// <summary>
    /// 任务
    /// </summary>
    public interface ITask : INotifyPropertyChanged, ICloneable, IDisposable, IXmlSerializable
    {
        /// <summary>
        /// 任务名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 开始执行
        /// </summary>
        /// <param name="validateMode">是否为验证模式</param>
        void Start(bool validateMode);

        /// <summary>
        /// 请求停止
        /// </summary>
        void Stop();

        /// <summary>
        /// 重置
        /// </summary>
        void Reset();

        /// <summary>
        /// In Task, Started comes first, then Completed, Stopped or Terminated, and Ended last,
        /// even after a failure.
        /// </summary>
        event TaskStartedEventHandler Started;

        event TaskEndedEventHandler Ended;

        event TaskCompletedEventHandler Completed;

        event TaskTerminatedEventHandler Terminated;

        event TaskStoppedEventHandler Stopped;

        event TaskAlertEventHandler Alert;

        event TaskProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// 任务参数的属性变化
        /// </summary>
        event PropertyChangedEventHandler ArgumentPropertyChanged;
    }
}
