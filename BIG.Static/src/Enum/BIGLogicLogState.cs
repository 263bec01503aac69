using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum BIGLogicLogState
    {
        BIGLOGIC_STATE_NONE = 0,
        ALARM_FROM_OMNIA = 1,
        ALARM_LATER = 2,
        ALARM_TRIE = 3,
        Attivato = 4,
        BIGLOGIC_STATE_ONLY_SOLVE_LATER = 5,
        Seem = 6,
        BIGLOGIC_STATE_SOLVED = 7,
        SOLVED = BIGLOGIC_STATE_SOLVED,
        Solved = BIGLOGIC_STATE_SOLVED,
        SOLVELATER = 8
    }
}
