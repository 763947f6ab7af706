/*
 * Text box whose constructor sets common-state border rounding 4 and width 1.
 */
using ComponentFactory.Krypton.Toolkit;

namespace AlneNo.SmartBatch.RemoteAgentConfig
{
    class SbTextBox : KryptonTextBox
    {
        public SbTextBox()
        {
            this.StateCommon.Border.Rounding = 4;
            this.StateCommon.Border.Width = 1;
        }
    }
}
