/*
 * Supplies ProductionRates for a given Device, a default ProductionRates, and a way to clear held
 * data.
 */
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production;


namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public interface IProductionDataFactory
    {
        ProductionRates GetProductionRatesOrAddNew(Device device);

        void ClearData();

        ProductionRates GetDefaultProductionRates();
    }
}
