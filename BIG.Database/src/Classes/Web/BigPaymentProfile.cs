/*
 * Turns one row of a SqlDataReader result into a payment profile with a description, a unit price
 * and four discounts, exposed to COM through IBIGPaymentProfile. The reader constructor fills the
 * fields from the current row. A NULL column leaves the field at 0 or an empty string. After
 * construction, every value except ID can be changed through its setter.
 */
using BIG.Database.Classes.Web.Interface;
using BIG.Static;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes.Web
{
  /// <summary>
  /// ClassInterfaceType.None keeps COM from generating a class interface, so COM clients reach the
  /// members only through IBIGPaymentProfile.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class BigPaymentProfile : IBIGPaymentProfile
  {
    private int id = 0;
    private string description = "";
    private double unitPrice = 0;
    private double discount1 = 0;
    private double discount2 = 0;
    private double discount3 = 0;
    private double discount4 = 0;

    /// <summary>
    /// ID has no setter, so it is 0 unless the reader constructor set it.
    /// </summary>
    public int ID
    {
      get
      {
        return id;
      }
    }

    public string Description
    {
      get
      {
        return description;
      }
      set
      {
        description = value;
      }
    }

    public double UnitPrice
    {
      get
      {
        return unitPrice;
      }
      set
      {
        unitPrice = value;
      }
    }

    public double Discount1
    {
      get
      {
        return discount1;
      }
      set
      {
        discount1 = value;
      }
    }

    public double Discount2
    {
      get
      {
        return discount2;
      }
      set
      {
        discount2 = value;
      }
    }

    public double Discount3
    {
      get
      {
        return discount3;
      }
      set
      {
        discount3 = value;
      }
    }

    public double Discount4
    {
      get
      {
        return discount4;
      }
      set
      {
        discount4 = value;
      }
    }

    public BigPaymentProfile()
    {
    }

    /// <summary>
    /// Uses only the reader's current row; the caller must already have called Read. A column
    /// missing from the query makes the name lookup throw.
    /// </summary>
    public BigPaymentProfile(ref SqlDataReader Reader)
    {
      if (!DBNull.Value.Equals(Reader["ID"]))
        id = Convert.ToInt32(Reader["ID"]);
      if(!DBNull.Value.Equals(Reader["DESCRIPTION"]))
        description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
      // The price and all four discounts are parsed from their text form by Conversion.SQLToFloat,
      // not read as numbers directly, so the result depends on how that helper reads the string
      // the column produces.
      if(!DBNull.Value.Equals(Reader["UNIT_PRICE"]))
        unitPrice = Conversion.SQLToFloat(Reader["UNIT_PRICE"].ToString());
      if(!DBNull.Value.Equals(Reader["DISCOUNT_1"]))
        discount1 = Conversion.SQLToFloat(Reader["DISCOUNT_1"].ToString());
      if(!DBNull.Value.Equals(Reader["DISCOUNT_2"]))
        discount2 = Conversion.SQLToFloat(Reader["DISCOUNT_2"].ToString());
      if(!DBNull.Value.Equals(Reader["DISCOUNT_3"]))
        discount3 = Conversion.SQLToFloat(Reader["DISCOUNT_3"].ToString());
      if(!DBNull.Value.Equals(Reader["DISCOUNT_4"]))
        discount4 = Conversion.SQLToFloat(Reader["DISCOUNT_4"].ToString());
    }
  }
}
