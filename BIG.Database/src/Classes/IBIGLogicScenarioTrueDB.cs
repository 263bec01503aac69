/*
 * Declares a link from a logic, by IDBigLogic, to a scenario, by IDScenario, with an int
 * ExecutionDelay. It also exposes three descriptive strings that have only getters. Its member
 * list matches IBIGLogicScenarioFalseDB.
 */
namespace BIG.Database.Classes
{
    public interface IBIGLogicScenarioTrueDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);


        int IDBigLogic { get; set; }

        int IDScenario { get; set; }

        int ExecutionDelay { get; set; }

        /// <summary>
        /// ScenarioName, ScenarioDescription and LogicDescription have no setters, so callers
        /// cannot assign them through this interface.
        /// </summary>
        string ScenarioName { get; }

        string ScenarioDescription { get; }

        string LogicDescription { get; }
    }
}
