namespace MobileApi.WS.Enums
{
    public enum UnitType
    {
        // Altura
        Height = 1,
        // Longitud
        Length = 2,
        // Anchura
        Width = 3,
        // Volumen
        Volume = 4,
        // Peso
        Weight = 5,
        // Bultos
        Quantity = 6,
        // Distancia
        Distance = 7,
        // Deprecated
        Fuel = 8,
        // Tasa plana
        FlatRate = 9
    }
}
