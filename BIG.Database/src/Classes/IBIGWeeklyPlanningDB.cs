using BIG.Static.Enum;
using System;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGWeeklyPlanningDB" />.
    /// </summary>
    public interface IBIGWeeklyPlanningDB
    {
        #region (de)serialize
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the UserNameEdit.
        /// </summary>
        string UserNameEdit { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionString.
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ToDelete.
        /// </summary>
        bool ToDelete { get; set; }

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <param name="ExceptionMessage">The ExceptionMessage<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// The Delete.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool Delete(string CurrentUsernameEdit);

        #endregion (de)serialize

        #region properties

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Active.
        /// </summary>
        bool Active { get; set; }

        /// <summary>
        /// Gets or sets the Instanceguid.
        /// </summary>
        string Instanceguid { get; set; }

        /// <summary>
        /// Gets or sets the Address.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Gets or sets the Writecase.
        /// </summary>
        WeeklyPlanningWriteCase Writecase { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether SuspendOnExternalVariation.
        /// </summary>
        bool SuspendOnExternalVariation { get; set; }

        /// <summary>
        /// Gets or sets the Resetkind.
        /// </summary>
        WeeklyPlanningResetKind Resetkind { get; set; }

        /// <summary>
        /// Gets or sets the Resettime.
        /// </summary>
        DateTime Resettime { get; set; }

        /// <summary>
        /// Gets or sets the Resettimestring.
        /// </summary>
        string Resettimestring { get; set; }

        /// <summary>
        /// Gets or sets the Resetminutes.
        /// </summary>
        int Resetminutes { get; set; }

        /// <summary>
        /// Gets or sets the InstanceguidCommandAddress.
        /// </summary>
        string InstanceguidCommandAddress { get; set; }

        /// <summary>
        /// Gets or sets the CommandAddress.
        /// </summary>
        string CommandAddress { get; set; }

        /// <summary>
        /// Gets or sets the InstanceguidStateAddress.
        /// </summary>
        string InstanceguidStateAddress { get; set; }

        /// <summary>
        /// Gets or sets the StateAddress.
        /// </summary>
        string StateAddress { get; set; }

        /// <summary>
        /// Gets or sets the T1.
        /// </summary>
        string T1 { get; set; }

        /// <summary>
        /// Gets or sets the T2.
        /// </summary>
        string T2 { get; set; }

        /// <summary>
        /// Gets or sets the T3.
        /// </summary>
        string T3 { get; set; }

        /// <summary>
        /// Gets or sets the T4.
        /// </summary>
        string T4 { get; set; }

        /// <summary>
        /// Gets or sets the T5.
        /// </summary>
        string T5 { get; set; }

        /// <summary>
        /// Gets or sets the T1Color.
        /// </summary>
        string T1Color { get; set; }

        /// <summary>
        /// Gets or sets the T2Color.
        /// </summary>
        string T2Color { get; set; }

        /// <summary>
        /// Gets or sets the T3Color.
        /// </summary>
        string T3Color { get; set; }

        /// <summary>
        /// Gets or sets the T4Color.
        /// </summary>
        string T4Color { get; set; }

        /// <summary>
        /// Gets or sets the T5Color.
        /// </summary>
        string T5Color { get; set; }

        /// <summary>
        /// Gets or sets the IDEnvironment.
        /// </summary>
        int IDEnvironment { get; set; }

        #endregion properties
    }
}
