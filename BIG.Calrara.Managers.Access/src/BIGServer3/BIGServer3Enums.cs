namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enumeration of Priority Cases for the BIGServer
    /// </summary>
    [Guid("3BF8037D-0834-4657-BC86-FDA830B52486")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.Priority")]
    public enum Priority
    {
        /// <summary>System Requirements Priority</summary>
        prSystem,
        /// <summary>High Priority</summary>
        prHigh,
        /// <summary>Alarm Priority</summary>
        prAlarm,
        /// <summary>Low Priority</summary>
        prLow,
        /// <summary>Default Priority</summary>
        prDefault = 255,
        /// <summary>Variable Priority</summary>
        prAsDefined = 254
    }
    /// <summary>
    /// Enumeration of Value Read Source Cases for the BIGServer
    /// </summary>
    [Guid("E21F93DD-AA5B-483F-8230-C61623B8608E")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.ReadFrom")]
    public enum ReadFrom
    {
        /// <summary>Read from Device</summary>
        rfDevice,
        /// <summary>Read from BIGServer Cache</summary>
        rfCache
    }

    /// <summary>
    /// Enumeration of Write Cases when Writing is requested to the BIGServer
    /// </summary>
    [Guid("0E297EC6-4AEA-4300-858D-8C7C4763E620")]
    [TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.WriteCase")]
    public enum WriteCase
    {
        /// <summary>Write to Device</summary>
        wcWrite,
        /// <summary>Write as Response to BIGServer</summary>
        wcReadResponse
    }
}
