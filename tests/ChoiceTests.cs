/*
 * Checks that Choice.copy takes the texts and all eight rating changes, while each additions list
 * keeps its own length and is filled from the front of the source's list.
 */
using Xunit;

public class ChoiceTests
{
    [Fact]
    public void CopyTakesTextsChangesAndAdditionsUpToItsOwnLengths()
    {
        var from = new Choice
        {
            text = "t", answ1 = "a", answ2 = "b",
            militaryChange1 = 1, publicOpinionChange1 = 2, economicChange1 = 3, internationalOpChange1 = 4,
            militaryChange2 = 5, publicOpinionChange2 = 6, economicChange2 = 7, internationalOpChange2 = 8,
            additions1 = { 7, 8, 9 }, additions2 = { 4, 5 },
        };
        // additions1 has one slot and additions2 two, so copying gives [7] from [7, 8, 9] and [4,
        // 5] whole.
        var to = new Choice { additions1 = { 0 }, additions2 = { 0, 0 } };
        to.copy(from);
        Assert.Equal(("t", "a", "b"), (to.text, to.answ1, to.answ2));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new[] { to.militaryChange1, to.publicOpinionChange1, to.economicChange1,
            to.internationalOpChange1, to.militaryChange2, to.publicOpinionChange2, to.economicChange2, to.internationalOpChange2 });
        Assert.Equal(new[] { 7 }, to.additions1);
        Assert.Equal(new[] { 4, 5 }, to.additions2);
    }
}
