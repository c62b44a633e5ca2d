/*
 * Checks car lengths by model id: id 0 gives 4623 mm, while ids 35 and 999 both give 0.
 */
using ACCTV.Network;
using Xunit;

namespace ACC.Tests;

public class ACCTVNetworkTests
{
    [Fact]
    public void CarDimensionsByModelId()
    {
        Assert.Equal(4623, CarDimensionService.GetDimension(0).Length);
        Assert.Equal(0, CarDimensionService.GetDimension(35).Length);
        Assert.Equal(0, CarDimensionService.GetDimension(999).Length);
    }
}
