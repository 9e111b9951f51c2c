/*
 * Tests TableBase's cell parsing. GetPrice splits comma-separated "name:count" pairs, and GetCell
 * and GetInt return the given default for an empty, absent or null cell.
 */
using System;
using Xunit;

public class TableTests
{
	[Fact]
	public void PriceCellGivesEachPairAndEmptyGivesNone()
	{
		ItemPrice[] p = TableBase.GetPrice("coin:5, metal:2");
		Assert.Equal(2, p.Length);
		Assert.Equal("metal", p[1].typeName);
		Assert.Equal(2, p[1].count);
		Assert.Empty(TableBase.GetPrice(""));
		// A pair without a colon throws IndexOutOfRangeException.
		Assert.Throws<IndexOutOfRangeException>(() => TableBase.GetPrice("coin"));
	}

	[Fact]
	public void MissingOrEmptyCellsFallBackToTheDefault()
	{
		string[] row = { "wheat", "", "7" };
		Assert.Equal("wheat", TableBase.GetCell(row, 0));
		Assert.Equal("x", TableBase.GetCell(row, 1, "x"));
		Assert.Equal("x", TableBase.GetCell(row, 5, "x"));
		Assert.Equal("x", TableBase.GetCell(row, null, "x"));
		Assert.Equal(7, TableBase.GetInt(row, 2));
		Assert.Equal(3, TableBase.GetInt(row, 1, 3));
		// Text that is not a number throws FormatException when no default applies.
		Assert.Throws<FormatException>(() => TableBase.GetInt(row, 0));
	}
}
