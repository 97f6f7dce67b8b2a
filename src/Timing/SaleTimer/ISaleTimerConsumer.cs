/*
 * Receives a sale TimeSpan and a sale-end notice.
 */
using System;

namespace BoardKings.Timing.SaleTimer
{
    public interface ISaleTimerConsumer
    {
        void SetSaleTime(TimeSpan timeSpan);

        void SetSaleEnd();
    }
}
