/*
 * Maps the mstatus information table for Entity Framework: one row per machine (_id) with its names,
 * the current status, programs, counters and bar-feeder figures that the collector writes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NCMonitorMVC.Models
{
    //
    // schema : public 
    // table  : information
    //
    [Table("public.information")]
    public class information
    {
        /// <summary>
        /// _sno is mapped but is not the key, so Entity Framework neither identifies nor tracks
        /// rows by it, and two rows with the same _sno stay distinct.
        /// </summary>
        [Column("_sno")]
        public int C_sno { set; get; }
        /// <summary>
        /// _id, the machine id, is the key and is not generated by the database, so Find and change
        /// tracking go by it.
        /// </summary>
        [Key]
        [Column("_id")]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int C_id { set; get; }
        [Column("_name")]
        public string C_name { set; get; }
        [Column("_group")]
        public string C_group { set; get; }
        [Column("_group2")]
        public string C_group2 { set; get; }
        [Column("_status")]
        public short C_status { set; get; }
        [Column("_onestop")]
        public short C_onestop { set; get; }
        [Column("_prgname1")]
        public string C_prgname1 { set; get; }
        [Column("_prgname2")]
        public string C_prgname2 { set; get; }
        [Column("_prgname3")]
        public string C_prgname3 { set; get; }
        [Column("_comment1")]
        public string C_comment1 { set; get; }
        [Column("_comment2")]
        public string C_comment2 { set; get; }
        [Column("_comment3")]
        public string C_comment3 { set; get; }
        /// <summary>
        /// Count, preset and total are int? and may load as null, whereas the non-nullable columns
        /// below fail to load if the column holds null.
        /// </summary>
        [Column("_count")]
        public int? C_count { set; get; }
        [Column("_preset")]
        public int? C_preset { set; get; }
        [Column("_total")]
        public int? C_total { set; get; }
        [Column("_stscntr")]
        public short C_stscntr { set; get; }
        /// <summary>
        /// Cycle time and bar change time are TimeSpan values, read as durations rather than as
        /// plain numbers.
        /// </summary>
        [Column("_cycletime")]
        public TimeSpan C_cycletime { set; get; }
        [Column("_barlength")]
        public double C_barlength { set; get; }
        [Column("_remnant")]
        public double C_remnant { set; get; }
        [Column("_partlength")]
        public double C_partlength { set; get; }
        [Column("_cutoffwidth")]
        public double C_cutoffwidth { set; get; }
        [Column("_numpart")]
        public int C_numpart { set; get; }
        [Column("_barchgtime")]
        public TimeSpan C_barchgtime { set; get; }
        [Column("_ststlcntr")]
        public short C_ststlcntr { set; get; }
        [Column("_ststlcnstp")]
        public short C_ststlcnstp { set; get; }
        [Column("_tlcnstptms")]
        public short C_tlcnstptms { set; get; }
        [Column("_tlcnstptme")]
        public short C_tlcnstptme { set; get; }
        /// <summary>
        /// Unlike the DateTimeOffset times in collectorstatus and chgtmrecord_N, this count-change
        /// time is a DateTime with no offset, so comparing it with them needs a common zone.
        /// </summary>
        [Column("_cntchgdttm")]
        public DateTime C_cntchgdttm { set; get; }
    }
}
