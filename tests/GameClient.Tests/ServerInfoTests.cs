/*
 * Checks that ServerInfo reads a query string into its fields and URL-decodes the values, and that
 * one unparsable value leaves every field at its default.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using Xunit;

public class ServerInfoTests
{
    [Fact]
    public void ParsesAGoodQueryStringAndResetsOnAMalformedOne()
    {
        // The asset server is percent-encoded and comes back decoded; mode 0 gives Production.
        ServerInfo good = new ServerInfo("RelayServer=relay.local&RelayPort=7000&InstanceServer=127.0.0.1&InstancePort=7100"
            + "&AssetServer=http%3A%2F%2Fassets.local%2F&ReceiptValidationServer=rv.local&ReceiptValidationServerMode=0&MaintenanceMode=True");
        Assert.Equal("relay.local", good._relayServer);
        Assert.Equal(7000, good._relayPort);
        Assert.Equal("127.0.0.1", good._instanceServer);
        Assert.Equal(7100, good._instancePort);
        Assert.Equal("http://assets.local/", good._assetServer);
        Assert.Equal("rv.local", good._receiptValidationServer);
        Assert.Equal(ReceiptValidationTypes.Production, good._receiptValidationServerMode);
        Assert.True(good._maintenanceMode);

        // The port "seven" does not parse, so even the fields before it and MaintenanceMode=True
        // are reset.
        ServerInfo bad = new ServerInfo("RelayServer=relay.local&RelayPort=seven&InstanceServer=127.0.0.1&InstancePort=7100&MaintenanceMode=True");
        Assert.Equal("", bad._relayServer);
        Assert.Equal(0, bad._relayPort);
        Assert.Equal("", bad._instanceServer);
        Assert.Equal(0, bad._instancePort);
        Assert.Equal(ReceiptValidationTypes.Sandbox, bad._receiptValidationServerMode);
        Assert.False(bad._maintenanceMode);

        // An absent InstancePort stays 0.
        Assert.Equal(0, new ServerInfo("InstanceServer=127.0.0.1")._instancePort);
    }
}
