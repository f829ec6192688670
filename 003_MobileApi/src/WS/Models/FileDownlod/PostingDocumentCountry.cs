/*
 * Posting document countries and schemes with explicit values 0 to 17 that follow declaration
 * order, so a value can also be read as a position; NA, at 17, comes last.
 */
namespace MobileApi.WS.Models.FileDownlod
{
    public enum PostingDocumentCountry
    {
        Germany = 0,
        France = 1,
        Italy = 2,
        Austria = 3,
        Czech_republic = 4,
        Luxemburg = 5,
        Belgium = 6,
        Finland = 7,
        Netherland = 8,
        KAP_UK = 9,
        Denmark = 10,
        Norway = 11,
        Poland = 12,
        UK_Covid = 13,
        London_LEZ = 14,
        London_DVS = 15,
        IMI = 16,
        NA = 17
    }
}
