/*
 * Krypton combo box whose constructor sets a border rounding of 4 and width 1.
 */
using ComponentFactory.Krypton.Toolkit;

namespace AlneNo.SmartBatch.RemoteAgentConfig
{
    class SbComboBox : KryptonComboBox
    {
        public SbComboBox()
        {
            this.StateCommon.ComboBox.Border.Rounding = 4;
            this.StateCommon.ComboBox.Border.Width = 1;
        }
    }
}
