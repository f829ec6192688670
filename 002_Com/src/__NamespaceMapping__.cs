delegate long _JniMarshal_PPIII_J (nint jnienv, nint klass, int p0, int p1, int p2);
delegate long _JniMarshal_PPIL_J (nint jnienv, nint klass, int p0, nint p1);
delegate long _JniMarshal_PPI_J (nint jnienv, nint klass, int p0);
delegate void _JniMarshal_PPI_V (nint jnienv, nint klass, int p0);
delegate long _JniMarshal_PPJLI_J (nint jnienv, nint klass, long p0, nint p1, int p2);
delegate void _JniMarshal_PPJ_V (nint jnienv, nint klass, long p0);
delegate long _JniMarshal_PPLII_J (nint jnienv, nint klass, nint p0, int p1, int p2);
/// <summary>
/// TransmitJson's callback has this shape: card and array references, an int length, and a string
/// reference back.
/// </summary>
delegate nint _JniMarshal_PPLLI_L (nint jnienv, nint klass, nint p0, nint p1, int p2);
delegate long _JniMarshal_PPLL_J (nint jnienv, nint klass, nint p0, nint p1);
delegate nint _JniMarshal_PPLL_L (nint jnienv, nint klass, nint p0, nint p1);
delegate long _JniMarshal_PPL_J (nint jnienv, nint klass, nint p0);
delegate void _JniMarshal_PPL_V (nint jnienv, nint klass, nint p0);
delegate int _JniMarshal_PP_I (nint jnienv, nint klass);
delegate long _JniMarshal_PP_J (nint jnienv, nint klass);
delegate nint _JniMarshal_PP_L (nint jnienv, nint klass);
