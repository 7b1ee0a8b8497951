// Namespace imported by DataEntityBase; it holds no types.
namespace valtaZo.PAMS.DataAccess.Data
{
}
