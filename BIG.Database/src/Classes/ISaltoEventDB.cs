using BIG.Static.Enum;
using System;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="ISaltoEventDB" />.
    /// </summary>
    public interface ISaltoEventDB : IBIGAbstractClassDB, IComparable
    {
        #region properties
        /// <summary>
        /// Gets or sets the EventCode.
        /// </summary>
        int EventCode { get; set; }
        /// <summary>
        /// Gets or sets the EventName.
        /// </summary>
        string EventName { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether ActiveByDefault.
        /// </summary>
        bool ActiveByDefault { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether Active.
        /// </summary>
        bool Active { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether CreateAlarm.
        /// </summary>
        bool CreateAlarm { get; set; }
        /// <summary>
        /// Gets or sets the IDDeviceKind.
        /// </summary>
        int IDDeviceKind { get; set; }
        #endregion
    }
}
