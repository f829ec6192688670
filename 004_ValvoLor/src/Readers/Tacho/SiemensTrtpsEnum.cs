namespace ValvoLor.Readers.Tacho
{
    public enum SiemensTrtpsEnum:byte
    {
        S17 = 0x11,//TACHOGRAPH
        S18 = 0x12,//EU_GEN_2_READ
        S19 = 0x13,//EU_ALL_VU_READ
        S20 = 0x14,//Start_VU_DOWNLOAD
        S21 = 0x15,//Stop_VU_DOWNLOAD
        S22 = 0x16,//Restart_VU_DOWNLOAD
    }
}
