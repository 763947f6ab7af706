/*
 * List box whose constructor casts StateCommon to PaletteDoubleRedirect to set border rounding 4
 * and width 1.
 */
using ComponentFactory.Krypton.Toolkit;

namespace AlneNo.SmartBatch.RemoteAgentConfig
{
    class SbListBox : KryptonListBox
    {
        public SbListBox()
        {
            ((PaletteDoubleRedirect)this.StateCommon).Border.Rounding = 4;
            ((PaletteDoubleRedirect)this.StateCommon).Border.Width = 1;
        }
    }
}
