using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABBInternal.GUISupport;
using ABBInternal.StationLogic;
using RobotStudio.API.Internal;
using RobotStudio.Services.Modeling;

namespace RobotStudio.UI.Modeling
{
  /// <summary>
  /// Form that implements configuration of Library in browser. The configration XML fragments look like this:
  /// <code>
  ///  &lt;Type path="C:/Libraries/PickGripper"&gt;
  ///    &lt;Attribute name="OuterDiam" caption="Outside diameter (mm):" type="length" min="15" max="300" /&gt;
  ///    &lt;Attribute name="Length" caption="Outside diameter (mm):" type="length" min="15" max="300" /&gt;
  ///    &lt;Attribute name="InnerDiam" caption="Inner diameter (mm):" type="length" min="15" max="300" /&gt;
  ///    &lt;Attribute name="NbrShortFingers" caption="Short fingers:" &gt;
  ///      &lt;Item value="2" caption="Two (2)" /&gt;
  ///      &lt;ItemGroup condition="{NbrShortFingers} = 3"&gt;
  ///        &lt;Item value="3" caption="Three (3)" /&gt;
  ///        &lt;Item value="4" caption="Four (4)" /&gt;
  ///        &lt;Item value="6" caption="Six (6)" /&gt;
  ///      &lt;/ItemGroup&gt;
  ///    &lt;/Attribute&gt;
  ///    &lt;Static name="NbrFingers" caption="Total number of fingers:" /&gt;
  ///    &lt;File path="Pick_gripper_{NbrShortFingers}F.rslib" /&gt;
  ///  &lt;/Type&gt;
  /// </code>
  /// </summary>
  public class LibraryConfig : Form
  {
    readonly XmlElement _typeNode;
    /// <summary>
    /// Rebuilt on every selection change. It holds one entry per Variant element that matches the
    /// current selections.
    /// </summary>
    readonly List<string> _filePaths = new List<string>();
    readonly List<ComboBox> _attribCombos = new List<ComboBox>();
    readonly List<Label> _staticLabels = new List<Label>();
    /// <summary>
    /// Keyed by library file path and lengths, or by sibling image path. Holds the generated and
    /// sibling previews, which are disposed when the handle is destroyed.
    /// </summary>
    readonly Dictionary<string, Image> _cachedPreviews = new Dictionary<string, Image>();
    /// <summary>
    /// Keyed by attribute name. Length values are stored as invariant-culture strings and passed to
    /// preview generation.
    /// </summary>
    readonly Dictionary<string, string> _replacements = new Dictionary<string, string>();

    /// <summary>
    /// Resulting files, excluding given extension. One file per library or part to insert.
    /// </summary>
    public List<string> FilePaths { get { return _filePaths; } }

    /// <summary>
    /// Replacements for parameters (no file extension)
    /// </summary>
    public Dictionary<string, string> Replacements { get { return _replacements; } }

    /// <summary>
    /// Creates a configuration dialog from the given XmlNode.
    /// </summary>
    /// <param name="typeNode"></param>
    public LibraryConfig(XmlElement typeNode)
    {
      _typeNode = typeNode;

      InitializeComponent();
      SuspendLayout();
      Text = _typeNode.GetAttribute("caption");

      // Layout cursor: each control goes below the previous one. Gaps are scaled for DPI.
      var y = DpiSupport.Adjust(new Point(12, 9));

      // The union XPath returns nodes in document order, so controls appear in the same order as
      // in the XML.
      foreach(XmlElement child in _typeNode.SelectNodes("Attribute|Static"))
      {
        Control control = null;
        if(child.Name == "Attribute")
        {
          string name = child.GetAttribute("name");
          var caption = child.GetAttribute("caption");

          var type = child.GetAttribute("type");
          if(string.IsNullOrEmpty(type)) // Enumeration
          {
            var lbl = new Label { Text = caption };
            lbl.AutoSize = true;
            lbl.Location = y;
            Controls.Add(lbl);
            y.Y = lbl.Bottom + DpiSupport.Adjust(4, 0);

            var cbo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            cbo.DropDown += (s,e) => WinFormsUtils.AdjustDropDown((ComboBox)s);
            cbo.Name = name;
            control = cbo;

            var items = GetItems(child);
            var groups = child.SelectNodes("ItemGroup");

            // A combo with no items and no groups gets no Tag. Its choices then come from the
            // Variant elements instead.
            if(items.Length > 0 || groups.Count > 0)
            {
              var attrInfo = new AttribInfo();
              foreach(XmlElement grpElem in groups)
                attrInfo.ItemGroups.Add(new ComboItemGroup { Condition = grpElem.GetAttribute("condition"), Items = GetItems(grpElem) });
              // Ungrouped items go last with no condition, and Evaluate counts a missing
              // condition as true, so they apply where no group's condition holds.
              if(items.Length > 0)
                attrInfo.ItemGroups.Add(new ComboItemGroup { Items = items });
              cbo.Tag = attrInfo;
            }
            _attribCombos.Add(cbo);
          }
          else
          if(type == "length")
          {
            var tb = new NumericTextBox();
            tb.LabelText = caption;
            tb.Quantity = BuiltinQuantity.Length;
            // Invariant culture makes min and max parse the same under any locale.
            tb.MinValue = Double.Parse(child.GetAttribute("min"), CultureInfo.InvariantCulture);
            tb.MaxValue = Double.Parse(child.GetAttribute("max"), CultureInfo.InvariantCulture);
            // Seeded with the initial value so the first preview has every length. Each lambda
            // captures its own name and tb.
            _replacements[name] = tb.Value.ToString(CultureInfo.InvariantCulture);
            tb.ValueChanged += (s,e) => _replacements[name] = tb.Value.ToString(CultureInfo.InvariantCulture);
            control = tb;
          }
          else
            throw new ArgumentException("Unknown attribute type " + type);
        }
        else
        if(child.Name == "Static")
        {
          var lbl = new Label {Name = child.GetAttribute("name")};
          lbl.AutoSize = true;
          control = lbl;
          _staticLabels.Add(lbl);
        }
        // Control is non-null here, because every branch either assigns it or throws.
        control.Width = DpiSupport.Adjust(150, 0);
        control.Location = y;
        Controls.Add(control);
        y.Y = control.Bottom + DpiSupport.Adjust(8, 0);
      }

      // Grows the dialog to fit all controls. It never shrinks.
      if(y.Y > ClientSize.Height)
        ClientSize = new Size(ClientSize.Width, y.Y);

      // A null sender marks the initial pass, in which every Variant-driven combo is filled.
      cbo_SelectedIndexChanged(null, EventArgs.Empty);
      ResumeLayout(false);
    }

    #region Protected methods
    /// <summary>
    /// Disposes all previews.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);
      foreach(var img in _cachedPreviews.Values)
        img.Dispose();
    }
    #endregion

    void cbo_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Constructs the filter XPath
      string xpath = "Variant";

      XmlNodeList typeNodes;
      // Once true, every following Variant-driven combo is refilled. On a user change, combos up
      // to and including the sender keep their lists.
      bool isFirstCombo = sender == null;
      foreach(ComboBox cbo in _attribCombos)
      {
        if(cbo.Tag is AttribInfo)
        {
          // Setting SelectedIndex below would raise this handler again. It is detached while the
          // combo is refilled.
          cbo.SelectedIndexChanged -= cbo_SelectedIndexChanged; // Avoid infinite retraversion

          // Use first item group with evaluating condition
          AttribInfo attrInfo = (AttribInfo)cbo.Tag;
          ComboItemGroup grp = attrInfo.ItemGroups.FirstOrDefault(g => Evaluate(g.Condition));
          // The combo is refilled only when a different group applies, so a selection within the
          // same group is kept; where none applies, the combo keeps its items.
          if(grp != null && grp != attrInfo.CurrentGroup)
          {
            attrInfo.CurrentGroup = grp;
            cbo.Items.Clear();
            cbo.Items.AddRange(grp.Items);
            cbo.SelectedIndex = 0;
          }

          cbo.SelectedIndexChanged += cbo_SelectedIndexChanged;
          // Grouped combos add no filter, so they do not narrow the Variant query.
          continue;
        }

        // Only Variants that match the selections of earlier combos supply the choices.
        typeNodes = _typeNode.SelectNodes(xpath);

        // Remember and restore selection whenever possible.
        if(isFirstCombo)
        {
          var text = cbo.Text;
          cbo.SelectedIndexChanged -= cbo_SelectedIndexChanged;

          var values = new List<string>();
          foreach(XmlElement elem in typeNodes)
          {
            // Every Variant needs an attribute for each Variant-driven combo name. Otherwise
            // Attributes returns null here.
            var value = elem.Attributes[cbo.Name].Value;
            if(!values.Contains(value))
              values.Add(value);
          }
          cbo.Items.Clear();
          cbo.Items.AddRange(values.ToArray());
          if(cbo.Items.Contains(text))
            cbo.SelectedItem = text;
          else
            cbo.SelectedIndex = 0;

          cbo.SelectedIndexChanged += cbo_SelectedIndexChanged;
        }
        else
        // If this combo was the cause of the evaluation, we can skip update for it
        if(cbo == sender)
          isFirstCombo = true;

        // With combos Size=M and Color=Red, this builds Variant[@Size='M'][@Color='Red'].
        xpath += string.Format("[@{0}='{1}']", cbo.Name, cbo.Text);
      }

      typeNodes = _typeNode.SelectNodes(xpath);

      _filePaths.Clear();

      bool isFound = typeNodes.Count > 0;
      foreach(XmlElement typeNode in typeNodes)
      {
        // Placeholders take the item value, not its caption.
        // "Pick_gripper_{NbrShortFingers}F.rslib" with value 3 becomes "Pick_gripper_3F.rslib".
        var path = typeNode.InnerText;

        foreach(ComboBox cbo in _attribCombos)
        {
          // A combo left empty (no group applies yet) gives an empty value.
          var value = (cbo.SelectedItem as string) ?? ((ComboItem)cbo.SelectedItem)?.Value;
          path = path.Replace("{" + cbo.Name + "}", value);
        }

        // Path found, update previews
        var baseFolder = Path.Combine(_typeNode.GetAttribute("path"), path);
        var folder = Path.GetDirectoryName(baseFolder);
        var file = Path.GetFileName(baseFolder);
        // Falls back to the combined path when FindFile finds nothing.
        _filePaths.Add(FileServices.FindFile(folder, file) ?? baseFolder);
      }

      foreach(Label lbl in _staticLabels)
      {
        // The base caption is reread from the XML on every pass, so the value is not appended
        // twice.
        var caption = ((XmlElement)_typeNode.SelectSingleNode(string.Format("Static[@name='{0}']", lbl.Name))).GetAttribute("caption");
        if(isFound)
        {
          if(!caption.EndsWith(" "))
            caption += " ";
          caption += typeNodes[0].Attributes[lbl.Name].Value;
        }
        lbl.Text = caption;
      }

      if(isFound)
      {
        // Only the first matching Variant drives the preview.
        var path = _filePaths[0];
        label1.Text = Path.GetFileNameWithoutExtension(path);

        var previewPath = Path.Combine(Path.GetDirectoryName(path), label1.Text + ".png");
        var previewKey = path + string.Concat(_replacements.Select(r => ";" + r.Key + "=" + r.Value));
        Image img = null;
        // Preview sources in order: the image stored in an existing library, a sibling .png, then
        // one generated from LibraryTemplates.xml and cached per path and lengths.
        if(File.Exists(_filePaths[0]))
        {
          // For Library files (.rslib), we can show the stored preview - for .rstask files we don't do this
          var libInfo = LibInfoCache.GetLibInfo(_filePaths[0]);
          if(libInfo != null)
            img = libInfo.Image;
        }
        else
        if(File.Exists(previewPath))
        {
          // Thumbnail provided directly in library source? Loaded once, then cached as well.
          if(!_cachedPreviews.TryGetValue(previewPath, out img))
            _cachedPreviews[previewPath] = img = Image.FromFile(previewPath);
        }
        else
        if(!_cachedPreviews.TryGetValue(previewKey, out img)) // Check if we've cached this preview already...
        {
          // No preview present - generate one
          var scriptPath = Path.Combine(Path.GetDirectoryName(path), "LibraryTemplates.xml");
          if(File.Exists(scriptPath))
          {
            Cursor.Current = Cursors.WaitCursor;
            img = LibraryCompiler.CreatePreview(scriptPath, Path.GetFileName(path), _replacements);
            if(img != null)
              _cachedPreviews[previewKey] = img;
            Cursor.Current = Cursors.Default;
          }
        }
        pictureBox1.Image = img;
        // OK is enabled only while at least one Variant matches.
        buttonOK.Enabled = true;
      }
      else
      {
        label1.Text = ModelingToolResource.LibraryNotAvailable;
        pictureBox1.Image = null;
        buttonOK.Enabled = false;
      }
    }

    ComboItem[] GetItems(XmlElement elem)
    {
      var items = elem.GetAttribute("items");
      if(!string.IsNullOrEmpty(items))
      {
        // Format "value=caption;value=caption". An entry without '=' uses itself for both, so
        // "2=Two;3" gives (2,Two) and (3,3).
        return items.Split(';').Select(s =>
          {
            var comboItem = new ComboItem();
            comboItem.Value = s.Split('=').First();
            comboItem.Caption = s.Split('=').Last();
            return comboItem;
          }).ToArray();
      }
      return elem.SelectNodes("Item").Cast<XmlElement>().Select(e => new ComboItem { Value = e.GetAttribute("value"), Caption = e.GetAttribute("caption") }).ToArray();
    }

    private class AttribInfo
    {
      public ComboItemGroup CurrentGroup;
      public List<ComboItemGroup> ItemGroups = new List<ComboItemGroup>();
    }

    private class ComboItemGroup
    {
      public string Condition;
      public ComboItem[] Items;
    }

    private class ComboItem
    {
      public string Value;
      public string Caption;
      public override string ToString()
      {
        // The combo shows the caption, or the value when the caption is empty.
        return string.IsNullOrEmpty(Caption) ? Value : Caption;
      }
    }

    // Handles condition by replacing combo names with their values and use LogicExpression for comparison
    bool Evaluate(string condition)
    {
      // No condition always matches. In "{NbrShortFingers} = 3", the placeholder is replaced by
      // the selected value before evaluation.
      if(string.IsNullOrEmpty(condition))
        return true;
      foreach(ComboBox combo in _attribCombos)
      {
        if(combo.SelectedItem != null)
          condition = condition.Replace("{" + combo.Name + "}",
            combo.SelectedItem as string ?? ((ComboItem)combo.SelectedItem).Value);
      }
      try
      {
        return new LogicExpression(condition, true).Evaluate();
      }
      catch
      {
        // A condition that fails to parse or evaluate counts as false, so its group is skipped.
        return false;
      }
    }

    #region Windows Form Designer generated code
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null)) 
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// This method is required for Windows Forms designer support. The contents
    /// may not be modified in the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryConfig));
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonOK = new System.Windows.Forms.Button();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.label1 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      // 
      // pictureBox1
      // 
      this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // LibraryConfig
      // 
      this.AcceptButton = this.buttonOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ControlBox = false;
      this.Controls.Add(this.label1);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.buttonCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "LibraryConfig";
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);

    }
    private IContainer components;
    private Button buttonCancel;
    private Button buttonOK;
    private PictureBox pictureBox1;
    private Label label1;
    #endregion
  }
}
