using System;

namespace PeltaLin.Domain.Objects
{
  /// <summary>
  /// Serializable so instances can be copied by the runtime's binary serializer; every field,
  /// including the strings, must stay serializable.
  /// </summary>
  [Serializable]
  public class LabelPrintingTemplate
  {
    private int _userId;
    private long _uid;
    private short _labelType;
    private short _specType;
    private string _template;
    private string _title;
    private string _specTypeValue;

    /// <summary>
    /// Members are virtual, so a proxying mapper or subclass can override them; a non-virtual
    /// member would be skipped by such overrides.
    /// </summary>
    public virtual int userId
    {
      get
      {
        return this._userId;
      }
      set
      {
        this._userId = value;
      }
    }

    public virtual long uid
    {
      get
      {
        return this._uid;
      }
      set
      {
        this._uid = value;
      }
    }

    public virtual short labelType
    {
      get
      {
        return this._labelType;
      }
      set
      {
        this._labelType = value;
      }
    }

    public virtual short specType
    {
      get
      {
        return this._specType;
      }
      set
      {
        this._specType = value;
      }
    }

    public virtual string template
    {
      get
      {
        return this._template;
      }
      set
      {
        this._template = value;
      }
    }

    public virtual string title
    {
      get
      {
        return this._title;
      }
      set
      {
        this._title = value;
      }
    }

    /// <summary>
    /// A separate string from specType: nothing here keeps the two in step.
    /// </summary>
    public virtual string specTypeValue
    {
      get
      {
        return this._specTypeValue;
      }
      set
      {
        this._specTypeValue = value;
      }
    }

    /// <summary>
    /// The label layout as JSON (the form the label designer saves); empty for a text template.
    /// </summary>
    public virtual string templateJson { get; set; }

    /// <summary>
    /// The template's print settings (margins, label rows and columns) as JSON.
    /// </summary>
    public virtual string printSettingJson { get; set; }

    /// <summary>
    /// 1 for a system-recommended standard template.
    /// </summary>
    public virtual int isDefault { get; set; }
  }
}
