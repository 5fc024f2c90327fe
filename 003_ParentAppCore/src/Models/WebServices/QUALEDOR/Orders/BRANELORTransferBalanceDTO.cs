namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// Where a balance transfer takes its money from. TransferFromSourceID is -1 for dinner money,
    /// otherwise the club id.
    /// </summary>
    public class BRANELORTransferBalanceDTO
    {
        public int TransferFromStudentID { get; set; }
        public int TransferFromSourceID { get; set; }
        public int TransferToStudentID { get; set; }
        public int TransferToDestinationID { get; set; }
        public decimal TransferAmount { get; set; }
        public string TransferComment { get; set; }
        public int CurrentUserID { get; set; }
        public int OrderItemID { get; set; }
    }
}
