/*
 * Club attachment whose whole file content is held in memory as a byte array, linked by ClubID.
 */
using System;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    public class ClubAttachmentDTO
    {
        public int ClubAttachmentID { get; set; }
        public int ClubID { get; set; }
        public Byte[] FileData { get; set; }
        public string FileName { get; set; }
    }
}
