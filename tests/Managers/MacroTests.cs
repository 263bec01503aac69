using BIG.Calrara.Libraries.Macro;
using Xunit;

namespace BIG.Tests
{
    // The AND macro (005) as the logic manager holds it, through MasterMacro: setting its input signals
    // evaluates it, and its outputs carry the AND of the operands and its inverse.
    public class MacroTests
    {
        [Fact]
        public void TheANDMacroEvaluatesItsOperands()
        {
            MasterMacro macro = new AND();
            // The notification parameter lets the macro write its outputs.
            macro.Macro.GetParameter("Notification").Value = "True";

            macro.Macro.GetInputSignal(0).Value = "True";
            macro.Macro.GetInputSignal(1).Value = "True";
            Assert.Equal("True", macro.Macro.GetOutputSignal("AND Result").Value);
            Assert.Equal("False", macro.Macro.GetOutputSignal("AND Not Result").Value);

            macro.Macro.GetInputSignal(1).Value = "False";
            Assert.Equal("False", macro.Macro.GetOutputSignal("AND Result").Value);
            Assert.Equal("True", macro.Macro.GetOutputSignal("AND Not Result").Value);
        }
    }
}
