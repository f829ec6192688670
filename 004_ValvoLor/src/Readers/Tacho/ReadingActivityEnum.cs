/*
 * Labels for tacho reading activities, valued from 0 (None) to 13 (Activities) in declaration
 * order.
 */
namespace ValvoLor.Readers.Tacho
{
    public enum ReadingActivityEnum
    {
        /// <summary>
        /// Because None is 0, an unset value reads as None; reordering members changes any number
        /// that is stored or compared.
        /// </summary>
        None,
        Digiblu_test,
        Digiblu_set_vu,
        Digiblu_exit_cmd_mode,
        Tacho_starting_packet,
        Tacho_diagnostic_command,
        Request_download,
        Request_download_exit,
        Overview,
        Acknowledge,
        TrtpDownload,
        TechnicalData,
        CardDownload,
        Activities,
    }
}
