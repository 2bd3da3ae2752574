using System;
using System.Data;
using Altetro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests
    {
    [Fact]
    public void ItemsHasTypedColumns()
        {
        var items = new Items();
        Assert.Equal(typeof(Int16), items.Columns["ItemCode"].DataType);
        Assert.Equal(100, items.Columns["Description"].MaxLength);
        }
    }
