/*
 * Holds extra driver details. Its ToString builds a five-line Portuguese text block, with lines
 * separated by CRLF and dates in short format.
 */
using System;

namespace MobileApi.WS.Models.DeviceConfiguration
{
    public class DriverPortugalInfo
    {
        public DateTime BirthDate { get; set; }
        public String ProfessionalCategory { get; set; }
        public DateTime WorkStartDate { get; set; }
        public String Adress { get; set; }
        public String Email { get; set; }

        public DriverPortugalInfo()
        {
        }
        public DriverPortugalInfo(DateTime birthDate, String professionalCategory, DateTime workStartDate, String adress, String email)
        {
            this.BirthDate = birthDate;
            this.ProfessionalCategory = professionalCategory;
            this.WorkStartDate = workStartDate;
            this.Adress = adress;
            this.Email = email;
        }

        public override string ToString()
        {
            // DateTime.MinValue is the default when the parameterless constructor is used; it
            // marks an unset date, which prints as an empty string instead of the minimum date.
            String birth = this.BirthDate == DateTime.MinValue ? String.Empty : this.BirthDate.ToShortDateString();
            String workStart = this.WorkStartDate == DateTime.MinValue ? String.Empty : this.WorkStartDate.ToShortDateString();

            // The placeholders run category, birth date, address, work start, email, which is not
            // the constructor's parameter order. Null strings print as empty.
            return String.Format("Qualificação profissional: {0}\r\nData de nascimento: {1}\r\nMorada: {2}\r\nInicio Empresa: {3}\r\nE-mail: {4}",
                                 this.ProfessionalCategory, birth, this.Adress, workStart, this.Email);
        }
    }

}
