using System;

namespace ValvoLor.Helpers
{
    /// <summary>
    /// Valor elegido en YesOrNoView: true si es "sí".
    /// </summary>
    public class YoNValueChangedEventArgs : EventArgs
    {
        public bool Value { get; }

        public YoNValueChangedEventArgs(bool value)
        {
            Value = value;
        }
    }
}
