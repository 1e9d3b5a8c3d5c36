/*
 * Checks two things: that the host's tool registration is refused without a licence, and how the
 * library configuration dialog turns a Type element into choices, file paths and replacements.
 * Each Attribute becomes a combo box named after it. Its items come from an items list, from
 * ItemGroups whose condition holds for the values already chosen, or from the values that matching
 * Variant elements give for it. The Variants whose attributes match the choices yield the file
 * paths under the Type's path. Their Static attributes fill the labels, and a length attribute
 * yields a replacement in metres. The helpers below build the dialog from an XML string and read a
 * combo box's items as text.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ABB.Robotics.RobotStudio.Stations.Forms;
using Microsoft.Licensing;
using RobotStudio.API.Internal.Forms;
using RobotStudio.UI.Modeling;
using Xunit;

namespace Modeling.Tests
{
    internal static partial class TestHost
    {
        /// <summary>Opens the library configuration dialog for a Type element, as the host's library browser does.</summary>
        public static LibraryConfig OpenLibraryConfig(string typeXml)
        {
            // The string must be well-formed XML, or LoadXml throws before any dialog exists.
            var doc = new XmlDocument();
            doc.LoadXml(typeXml);
            var dialog = new LibraryConfig(doc.DocumentElement);
            // Showing the dialog builds its controls, so the tests can find them by name straight
            // away. The caller owns the returned dialog and disposes it through a using block.
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Items are compared by their ToString text, which is the caption a user sees.
        /// </summary>
        public static string[] ItemTexts(ComboBox combo) => combo.Items.Cast<object>().Select(o => o.ToString()).ToArray();
    }

    public class StartAndLibraryConfigTests
    {
        /// <summary>
        /// Size lists value=caption pairs, so choosing Large feeds L into {Size}. Fingers offers
        /// the group's items only while Size is L, and otherwise offers the loose Two (2). Jaw has
        /// no items of its own and takes Parallel and Centric from the Variants. Both Centric
        /// variants match the same choices, so choosing Centric yields two files.
        /// </summary>
        const string Gripper = @"<Type caption='Pick gripper' path='/Libraries/PickGripper'>
  <Attribute name='Size' caption='Size:' items='S=Small;M=Medium;L=Large' />
  <Attribute name='Fingers' caption='Short fingers:'>
    <ItemGroup condition='{Size} = L'><Item value='3' /><Item value='6' caption='Six (6)' /></ItemGroup>
    <Item value='2' caption='Two (2)' />
  </Attribute>
  <Attribute name='Jaw' caption='Jaw type:' />
  <Attribute name='Stroke' caption='Stroke (mm):' type='length' min='15' max='300' />
  <Static name='Jaws' caption='Number of jaws:' />
  <Variant Jaw='Parallel' Jaws='2'>Parallel/Gripper_{Size}_{Fingers}F.rslib</Variant>
  <Variant Jaw='Centric' Jaws='3'>Centric/Gripper_{Size}_{Fingers}F.rslib</Variant>
  <Variant Jaw='Centric' Jaws='3'>Centric/Flange_{Size}.rslib</Variant>
</Type>";

        [Fact]
        public void TheHostsRegisterToolsIsRefused()
        {
            TestHost.NewStation();

            // Registration is expected to throw a licensing exception whose message says no
            // licence is available, rather than to register anything.
            var refusal = Assert.Throws<SLMRuntimeException>(() => Setup.RegisterTools(new ToolHostControl()));

            Assert.Contains("No licence is available", refusal.Message);
        }

        [Fact]
        public void ChoicesGiveTheMatchingVariantsFilesAndTheLengthReplacement()
        {
            TestHost.NewStation();
            using (var dialog = TestHost.OpenLibraryConfig(Gripper))
            {
                var size = TestHost.Find<ComboBox>(dialog, "Size");
                var fingers = TestHost.Find<ComboBox>(dialog, "Fingers");
                var jaw = TestHost.Find<ComboBox>(dialog, "Jaw");
                Assert.Equal("Pick gripper", dialog.Text);
                Assert.Equal(new[] { "Small", "Medium", "Large" }, TestHost.ItemTexts(size));
                // Size starts on Small, whose value S fails the group's condition, so only the
                // loose item is offered.
                Assert.Equal(new[] { "Two (2)" }, TestHost.ItemTexts(fingers));
                Assert.Equal(new[] { "Parallel", "Centric" }, TestHost.ItemTexts(jaw));
                // The Static label appends the value from the first matching variant. With the
                // starting choices that is the Parallel variant, which gives Jaws='2'.
                Assert.Equal("Number of jaws: 2", TestHost.Find<Label>(dialog, "Jaws").Text);

                // Index 2 is Large, whose value L makes the group's condition hold. The group's
                // items, shown by caption where they have one, then replace the loose item.
                size.SelectedIndex = 2;
                Assert.Equal(new[] { "3", "Six (6)" }, TestHost.ItemTexts(fingers));
                fingers.SelectedIndex = 1;
                jaw.SelectedItem = "Centric";
                // The stroke is typed into the inner text box of the single numeric box, which is
                // the one for the length attribute.
                var stroke = dialog.Controls.OfType<NumericTextBox>().Single().InnerTextBox;
                string before = dialog.Replacements["Stroke"];
                // A value outside min and max leaves the stored replacement unchanged.
                stroke.Text = "5"; // below min='15' (mm): not taken
                Assert.Equal(before, dialog.Replacements["Stroke"]);
                stroke.Text = "50";

                // With Size L, Fingers 6 and Jaw Centric, both Centric templates match. Each is
                // filled in and combined with the Type's path, in document order.
                Assert.Equal(new[] { Path.Combine("/Libraries/PickGripper", "Centric/Gripper_L_6F.rslib"),
                    Path.Combine("/Libraries/PickGripper", "Centric/Flange_L.rslib") }, dialog.FilePaths);
                // The length is typed in millimetres and stored in metres, so 50 becomes "0.05".
                Assert.Equal("0.05", dialog.Replacements["Stroke"]);
                Assert.Equal("Number of jaws: 3", TestHost.Find<Label>(dialog, "Jaws").Text);
                // label1 shows the first file's name without its folder or extension.
                Assert.Equal("Gripper_L_6F", TestHost.Find<Label>(dialog, "label1").Text);
                Assert.True(TestHost.Find<Button>(dialog, "buttonOK").Enabled);
            }
        }

        [Theory]
        [InlineData("{Size} = 10", "3")]      // the placeholder takes the item's value...
        [InlineData("{Size} = Large", "2")]   // ...not its caption
        [InlineData("{Size} =", "2")]         // a condition that cannot be parsed counts as false
        public void AnItemGroupAppliesWhereItsConditionHoldsForTheChosenValues(string condition, string firstFinger)
        {
            TestHost.NewStation();
            // This is an interpolated verbatim string, so {{Size}} and {{Fingers}} stay literal
            // placeholders, while {condition} is inserted by the test.
            using (var dialog = TestHost.OpenLibraryConfig($@"<Type caption='T' path='/L'>
  <Attribute name='Size' caption='Size:' items='5=Small;10=Large' />
  <Attribute name='Fingers' caption='Fingers:'>
    <ItemGroup condition='{condition}'><Item value='3' /></ItemGroup>
    <Item value='2' />
  </Attribute>
  <Variant>G_{{Size}}_{{Fingers}}.rslib</Variant>
</Type>"))
            {
                // Index 1 chooses Large, whose value is 10. The condition is then tested against
                // 10 and not against the caption.
                TestHost.Find<ComboBox>(dialog, "Size").SelectedIndex = 1;

                Assert.Equal(firstFinger, TestHost.Find<ComboBox>(dialog, "Fingers").Text);
                // The chosen finger value flows into the single variant's file name, for example
                // G_10_3.rslib when the condition holds.
                Assert.Equal(Path.Combine("/L", $"G_10_{firstFinger}.rslib"), dialog.FilePaths.Single());
            }
        }

        [Fact]
        public void AComboWhoseGroupsDoNotApplyOpensEmptyThenKeepsItsItems()
        {
            TestHost.NewStation();
            using (var dialog = TestHost.OpenLibraryConfig(@"<Type caption='T' path='/L'>
  <Attribute name='Size' caption='Size:' items='S;L' />
  <Attribute name='Fingers' caption='Fingers:'>
    <ItemGroup condition='{Size} = L'><Item value='3' /></ItemGroup>
  </Attribute>
  <Variant>G_{Size}_{Fingers}.rslib</Variant>
</Type>"))
            {
                var size = TestHost.Find<ComboBox>(dialog, "Size");
                // Small is chosen at first and Fingers has no loose items, so it opens with no
                // items at all.
                Assert.Empty(TestHost.Find<ComboBox>(dialog, "Fingers").Items);
                size.SelectedIndex = 1;
                // Choosing L fills Fingers from the group. Switching back to S keeps those items
                // and the chosen 3, so the path uses S with finger 3.
                size.SelectedIndex = 0;

                Assert.Equal("3", TestHost.Find<ComboBox>(dialog, "Fingers").Text);
                Assert.Equal(Path.Combine("/L", "G_S_3.rslib"), dialog.FilePaths.Single());
            }
        }

        [Fact]
        public void LaterVariantCombosOfferOnlyWhatMatchesEarlierChoicesAndKeepTheirChoice()
        {
            TestHost.NewStation();
            using (var dialog = TestHost.OpenLibraryConfig(@"<Type caption='T' path='/L'>
  <Attribute name='Jaw' caption='Jaw:' />
  <Attribute name='Finish' caption='Finish:' />
  <Variant Jaw='Parallel' Finish='Alu'>P_Alu.rslib</Variant>
  <Variant Jaw='Parallel' Finish='Steel'>P_Steel.rslib</Variant>
  <Variant Jaw='Centric' Finish='Steel'>C_Steel.rslib</Variant>
</Type>"))
            {
                var jaw = TestHost.Find<ComboBox>(dialog, "Jaw");
                var finish = TestHost.Find<ComboBox>(dialog, "Finish");
                // Neither combo box has items of its own. Finish lists the distinct Finish values
                // of the variants that match the chosen Jaw, which starts as Parallel.
                Assert.Equal(new[] { "Alu", "Steel" }, TestHost.ItemTexts(finish));

                jaw.SelectedItem = "Centric";
                // Only one variant has Jaw Centric, so Finish narrows to Steel and exactly one
                // file matches.
                Assert.Equal(new[] { "Steel" }, TestHost.ItemTexts(finish));
                Assert.Equal(Path.Combine("/L", "C_Steel.rslib"), dialog.FilePaths.Single());

                jaw.SelectedItem = "Parallel";
                Assert.Equal(new[] { "Alu", "Steel" }, TestHost.ItemTexts(finish));
                // Returning to Parallel widens Finish again but keeps Steel selected, so P_Steel
                // is chosen rather than the first item.
                Assert.Equal("Steel", finish.Text);
                Assert.Equal(Path.Combine("/L", "P_Steel.rslib"), dialog.FilePaths.Single());
            }
        }

        [Fact]
        public void WithNoMatchingVariantOkIsDisabledAndTheLibraryIsNotAvailable()
        {
            TestHost.NewStation();
            using (var dialog = TestHost.OpenLibraryConfig(@"<Type caption='T' path='/L'>
  <Attribute name='Size' caption='Size:' items='S;L' />
  <Static name='Jaws' caption='Number of jaws:' />
</Type>"))
            {
                // Without Variant elements nothing can match: there are no paths, OK stays
                // disabled, and the file label shows the not-available text.
                Assert.Empty(dialog.FilePaths);
                Assert.False(TestHost.Find<Button>(dialog, "buttonOK").Enabled);
                Assert.Equal(ModelingToolResource.LibraryNotAvailable, TestHost.Find<Label>(dialog, "label1").Text);
                // With no matching variant, the Static label shows its caption alone.
                Assert.Equal("Number of jaws:", TestHost.Find<Label>(dialog, "Jaws").Text);
            }
        }

        [Fact]
        public void ThePreviewComesFromASiblingPngElseTheTemplateScriptMadeOnceAFile()
        {
            TestHost.NewStation();
            // A new directory under the temp folder, named with a GUID, keeps each run's files
            // apart.
            string root = Path.Combine(Path.GetTempPath(), "LibraryConfigTests" + System.Guid.NewGuid().ToString("N"));
            foreach (var dir in new[] { "Png", "Script", "None" })
                Directory.CreateDirectory(Path.Combine(root, dir));
            // Png/G.png sits beside Png/G.rslib, so that variant's preview is this 7 by 5 bitmap.
            using (var png = new Bitmap(7, 5)) png.Save(Path.Combine(root, "Png", "G.png"));
            // The Script folder has no image, only a template file, so its preview has to be
            // produced from the template.
            File.WriteAllText(Path.Combine(root, "Script", "LibraryTemplates.xml"), "<Templates />");
            // This builds one Variant per folder, each choosing Kind/G.rslib, so the Kind combo
            // box offers the three folder names.
            string variants = string.Concat(new[] { "Png", "Script", "None" }.Select(k => $"<Variant Kind='{k}'>{k}/G.rslib</Variant>"));
            using (var dialog = TestHost.OpenLibraryConfig($"<Type caption='T' path='{root}'><Attribute name='Kind' caption='Kind:' />{variants}</Type>"))
            {
                var kind = TestHost.Find<ComboBox>(dialog, "Kind");
                var preview = TestHost.Find<PictureBox>(dialog, "pictureBox1");
                Assert.Equal(new Size(7, 5), preview.Image.Size);
                kind.SelectedItem = "Script";
                Image generated = preview.Image;
                kind.SelectedItem = "None";
                // The None folder has neither an image nor a template, so the preview is cleared.
                Assert.Null(preview.Image);
                kind.SelectedItem = "Script";
                // Coming back to Script gives the very same Image object, which shows that the
                // generated preview is made once and then reused.
                Assert.Same(generated, preview.Image);
            }
            // Deleting recursively removes the three folders and the files written into them.
            Directory.Delete(root, true);
        }
    }
}
