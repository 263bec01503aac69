/*
 * Three enums describe emergency lamp testing: the object a test targets, the kind of test, and
 * the result or stage the test has reached. All their values are explicit and start at 0.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum EmergencyLamps_ObjectKind
    {
        /// <summary>
        /// Group = 0 is what an unset field holds; Single = 2 follows Lamp as a value of its own.
        /// </summary>
        Group = 0,
        Lamp = 1,
        // Names used by BIG.Database callers.
        Single = 2
    }

    [ComVisible(true)]
    public enum EmergencyLamps_TestKind
    {
        /// <summary>
        /// Stop = 3 and NoTesting = 4 sit after the three test types, followed by a battery request
        /// and a missing valid state.
        /// </summary>
        Functional = 0,
        PartialDuration = 1,
        Duration = 2,
        Stop = 3,
        NoTesting = 4,
        BatteryRequest = 5,
        ValidTestStateNotPresent = 6
    }
    [ComVisible(true)]
    public enum EmergencyLamps_TestResult
    {
        /// <summary>
        /// Values 1 to 9 follow a test from request through its timeouts, and 10 and 11 are its
        /// final outcomes. Values 13 to 16 tell why it could not start, and 17 to 28 carry faults
        /// and invalid states.
        /// </summary>
        Idle = 0,
        Test_requested = 1,
        Test_starting = 2,
        Test_running = 3,
        Reset_requested = 4,
        Test_aborted = 5,
        Test_timeout = 6,
        Test_timeout_reset_lamp = 7,
        Test_timeout_start_test = 8,
        Test_timeout_execute_test = 9,
        Test_final_result_ok = 10,
        Test_final_result_failed = 11,
        Reset_not_execute = 12,
        Test_unable_to_start_reset_address_not_valid = 13,
        Test_unable_to_start_reset_write_failed = 14,
        Test_unable_to_start_test_address_not_valid = 15,
        Test_unable_to_start_test_write_failed = 16,
        Circuit_fault = 17,
        Battery_fault = 18,
        Battery_faulty = 19,
        Emergency_lighting_lamp_fault = 20,
        Emergency_lighting_battery_fault = 21,
        Emergency_lighting_lampbattery_fault = 22,
        Functional_test_triggered_not_started = 23,
        Duration_test_triggered_not_started = 24,
        Functional_test_fault = 25,
        Duration_test_fault = 26,
        Invalid_test_status = 27,
        TestKindNotCorrispondent = 28
    }
}
