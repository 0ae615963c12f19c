namespace Device
{
    /// <summary>
    /// Groups the shift number with the four running totals of the second status response.
    /// </summary>
    public class EklzStatus2
    {
        public int SessionNumber { get; private set; }
        public EklzSum SaleTotal { get; private set; }
        public EklzSum BuyTotal { get; private set; }
        public EklzSum SaleRefundTotal { get; private set; }
        public EklzSum BuyRefundTotal { get; private set; }

        public EklzStatus2(int sessionNumber, EklzSum saleTotal, EklzSum buyTotal,
                           EklzSum saleRefundTotal, EklzSum buyRefundTotal)
        {
            SessionNumber = sessionNumber;
            SaleTotal = saleTotal;
            BuyTotal = buyTotal;
            SaleRefundTotal = saleRefundTotal;
            BuyRefundTotal = buyRefundTotal;
        }
    }
}
