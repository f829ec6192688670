namespace MobileApi.Comun.Enums
{
    public enum AndroidVersions
    {
        Base = 1, // Android 1.0
        Base11 = 2, // Android 1.1
        Cupcake = 3, // Android 1.5 (cupcake)
        Donut = 4, // Android 1.6 (Donut)
        Eclair = 5, // Android 2.0
        Eclair01 = 6, // Android 2.0.1
        EclairMr1 = 7, // Android 2.1.x
        Froyo = 8, // Android 2.2.x (Froyo)
        Gingerbread = 9, // Android 2.3 - 2.3.2 (Gingerbread)
        GingerbreadMr1 = 10, // Android 2.3.3 - 2.3.7 (Gingerbread)
        Honeycomb = 11, // Android 3.0.x (Honeycomb)
        HoneycombMr1 = 12, // Android 3.1.x (Honeycomb)
        HoneycombMr2 = 13, // Android 3.2.x (Honeycomb)
        IceCreamSandwich = 14, // Android 4.0 - 4.0.2 (ICS)
        IceCreamSandwichMr1 = 15, // Android 4.0.3 - 4.0.4 (ICS)
        JellyBean = 16, // Android 4.1 (Jelly Bean)
        JellyBeanMr1 = 17, // Android 4.2 (Jelly Bean)
        JellyBeanMr2 = 18, // Android 4.3 (Jelly Bean)
        Kitkat = 19, // Android 4.4 (KitKat)
        KitkatWatch = 20, // Android 4.4 (KitKat Watch / Wear)
        Lollipop = 21, // Android 5.0 (Lollipop)
        LollipopMr1 = 22, // Android 5.1 (Lollipop)
        M = 23, // Android 6.0 (M)
        N = 24, // Android 7.0 (N)
        NMr1 = 25, // Android 7.1.x (N)
        O = 26, // Android 8.0.0 (O)
        OMr1 = 27, // Android 8.1.0 (O)
        P = 28, // Android 9.0 (P)
        Q = 29, // Android 10.0 (Q)
        R = 30,

        CurDevelopment = 10000,
    }
}
