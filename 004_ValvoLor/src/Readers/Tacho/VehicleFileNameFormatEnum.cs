namespace ValvoLor.Readers.Tacho
{
    //Modelo de tacografo G1
    public enum VehicleFileNameFormatEnum
    {
        Europe=1,
        France =2,
        Spain =3,
    }
}
