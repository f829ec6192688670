/*
 * Wraps certificate previews converted to ImiManualFormitems and reorders them by a property
 * chosen at run time through reflection. Repeating the same property flips the direction, while a
 * new property starts ascending. OriginalList keeps the converted order, and each sort replaces
 * OrderedList.
 */
using MobileApi.Comun.BindingModels;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApi.Comun.Models
{
    public class OrderableImiCertificatesList
    {
        public List<ImiCertificatePreviewViewModel> WsList { get; set; }

        public List<ImiManualFormitems> OriginalList { set; get; }
        public List<ImiManualFormitems> OrderedList { set; get; }

        private String Column { set; get; }
        /// <summary>
        /// Maps the current sort column to 1, 2 or 3. An empty name or any other name yields -1.
        /// </summary>
        public Int32 ColNum
        {
            get
            {
                Int32 returnInt = -1;

                switch (Column)
                {
                    case "Name":
                        returnInt = 1;
                        break;

                    case "StartDate":
                        returnInt = 2;
                        break;

                    case "EndDate":
                        returnInt = 3;
                        break;
                }

                return returnInt;
            }
        }

        public Boolean Asc { set; get; }

        public OrderableImiCertificatesList(List<ImiCertificatePreviewViewModel> wsList)
        {
            WsList = wsList;

            var listOfObjects = wsList.Select(x => new ImiManualFormitems(x)).ToList();

            // Both start as the same list instance. Sorting assigns new lists to OrderedList, so
            // OriginalList keeps the initial order.
            OrderedList = listOfObjects;
            OriginalList = listOfObjects;

            Column = String.Empty;
            Asc = true;
        }

        public void OrderListWithPropertyName(String propertyName)
        {
            try
            {
                if (propertyName == Column)
                    Asc = !Asc;
                else
                {
                    Column = propertyName;
                    Asc = true;
                }

                var propInfo = typeof(ImiManualFormitems).GetProperty(Column);

                // This sorts the already ordered list, and OrderBy is stable, so ties keep the
                // previous order. Column and Asc are already updated at this point. An unknown
                // property name makes propInfo null, so the lambda throws and the catch leaves
                // OrderedList as it was.
                if (Asc)
                    OrderedList = OrderedList.OrderBy(x => propInfo.GetValue(x, null)).ToList();
                else
                    OrderedList = OrderedList.OrderByDescending(x => propInfo.GetValue(x, null)).ToList();

            }
            catch (Exception)
            {

            }
        }
    }
}
