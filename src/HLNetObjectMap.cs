/*
 * Stores named values in a Hashtable so request and response payloads can be built and read field
 * by field. Each serialize overload writes one entry: numbers, strings and flags as themselves,
 * primitive arrays as ArrayLists, and HLNetSerializableObject values as nested HLNetObjectMap
 * instances filled by the object's own serialize call. Each deserialize overload reads an entry
 * back, checks its runtime type and converts numbers with Convert, so a map holding mixed numeric
 * types can still be read. Methods return false on a type mismatch or failed nested call, and
 * return the caller's optional flag when a value is absent.
 */
using System;
using System.Collections;

public class HLNetObjectMap : Hashtable, HLNetObjectMapInterface {
  public HLNetObjectMap() {
  }

  /// <summary>
  /// Only these four boxed types count as numbers, so a short, byte or decimal entry fails every
  /// numeric read. Any of the four can be read as any numeric type, so a stored long can come back
  /// as an int.
  /// </summary>
  internal static bool isNumeric(object value) {
    return
      value is int ||
      value is long ||
      value is float ||
      value is double;
  }

  /// <summary>
  /// Value-type overloads cannot receive null, so they always write the entry and ignore optional.
  /// Assigning through the indexer replaces any earlier value under the same name.
  /// </summary>
  public bool serialize(string name, int value, bool optional) {
    this[name] = value;
    return true;
  }

  public bool serialize(string name, long value, bool optional) {
    this[name] = value;
    return true;
  }
  public bool serialize(string name, float value, bool optional) {
    this[name] = value;
    return true;
  }
  public bool serialize(string name, double value, bool optional) {
    this[name] = value;
    return true;
  }
  /// <summary>
  /// A null string writes nothing, leaves any existing entry under the name as it was, and reports
  /// optional as the outcome.
  /// </summary>
  public bool serialize(string name, String value, bool optional) {
    if (value == null) {
      return optional;
    }
    this[name] = value;
    return true;
  }
  public bool serialize(string name, bool value, bool optional) {
    this[name] = value;
    return true;
  }

  /// <summary>
  /// The child map is filled first and stored only after the object's own serialize succeeds, so a
  /// failure leaves this map's entry untouched.
  /// </summary>
  public bool serialize<T>(string name, T value, bool optional)
                           where T : HLNetSerializableObject {
    if (value == null) {
      return optional;
    }
    var map = new HLNetObjectMap();
    if (!value.serialize(map)) {
      return false;
    }
    this[name] = map;
    return true;
  }

  /// <summary>
  /// Primitive arrays are copied into an ArrayList, the list shape the array deserialize overloads
  /// expect; an empty array stores an empty list.
  /// </summary>
  public bool serialize(string name, int[] value, bool optional) {
    if (value == null) {
      return optional;
    }
    var arr = new ArrayList();
    arr.AddRange(value);
    this[name] = arr;
    return true;
  }

  public bool serialize(string name, long[] value, bool optional) {
    if (value == null) {
      return optional;
    }
    var arr = new ArrayList();
    arr.AddRange(value);
    this[name] = arr;
    return true;
  }

  public bool serialize(string name, float[] value, bool optional) {
    if (value == null) {
      return optional;
    }
    var arr = new ArrayList();
    arr.AddRange(value);
    this[name] = arr;
    return true;
  }

  public bool serialize(string name, double[] value, bool optional) {
    if (value == null) {
      return optional;
    }
    var arr = new ArrayList();
    arr.AddRange(value);
    this[name] = arr;
    return true;
  }

  public bool serialize(string name, String[] value, bool optional) {
    if (value == null) {
      return optional;
    }
    var arr = new ArrayList();
    arr.AddRange(value);
    this[name] = arr;
    return true;
  }

  public bool serialize(string name, bool[] value, bool optional) {
    if (value == null) {
      return optional;
    }
    var arr = new ArrayList();
    arr.AddRange(value);
    this[name] = arr;
    return true;
  }

  /// <summary>
  /// Each element becomes its own child map. A null element or a failed element serialize aborts
  /// the whole call with false and stores nothing, even if earlier elements succeeded.
  /// </summary>
  public bool serialize<T>(string name, T[] value, bool optional)
                           where T : HLNetSerializableObject {
    if (value == null) {
      return optional;
    }
    var maps = new ArrayList(value.Length);
    for (int i = 0; i < value.Length; i++) {
      var map = new HLNetObjectMap();
      if (value[i] == null || !value[i].serialize(map)) {
        return false;
      }
      maps.Add(map);
    }
    this[name] = maps;
    return true;
  }

  /// <summary>
  /// A missing key gives 0 and the optional flag; a present non-numeric value gives 0 and false.
  /// Convert.ToInt32 rounds a float or double to the nearest integer with ties to even, so 2.5
  /// reads as 2 and 3.5 as 4, and it throws OverflowException when a long or double lies outside
  /// the int range.
  /// </summary>
  public bool deserialize(string name, out int value, bool optional = false) {
    if (!ContainsKey(name)) {
      value = 0;
      return optional;
    }
    object objValue = this[name];
    if (isNumeric(objValue)) {
      value = Convert.ToInt32(objValue);
      return true;
    } else {
      value = 0;
      return false;
    }
  }

  public bool deserialize(string name, out long value, bool optional) {
    if (!ContainsKey(name)) {
      value = 0;
      return optional;
    }
    object objValue = this[name];
    if (isNumeric(objValue)) {
      value = Convert.ToInt64(objValue);
      return true;
    } else {
      value = 0;
      return false;
    }
  }

  /// <summary>
  /// Reading into float narrows a double or a large long, so a stored long of 16777217 reads back
  /// as 16777216.
  /// </summary>
  public bool deserialize(string name, out float value, bool optional) {
    if (!ContainsKey(name)) {
      value = 0;
      return optional;
    }
    object objValue = this[name];
    if (isNumeric(objValue)) {
      value = Convert.ToSingle(objValue);
      return true;
    } else {
      value = 0;
      return false;
    }
  }
  public bool deserialize(string name, out double value, bool optional) {
    if (!ContainsKey(name)) {
      value = 0;
      return optional;
    }
    object objValue = this[name];
    if (isNumeric(objValue)) {
      value = Convert.ToDouble(objValue);
      return true;
    } else {
      value = 0;
      return false;
    }
  }

  /// <summary>
  /// Unlike the numeric reads, a key that is present but holds null is treated like a missing key
  /// and returns optional.
  /// </summary>
  public bool deserialize(string name, out string value, bool optional) {
    if (!ContainsKey(name)) {
      value = null;
      return optional;
    }
    object objValue = this[name];
    if (objValue == null) {
      value = null;
      return optional;
    }
    if (objValue is string) {
      value = objValue as string;
      return true;
    } else {
      value = null;
      return false;
    }
  }
  /// <summary>
  /// Only a boxed bool is accepted; numbers such as 0 or 1 are rejected with false.
  /// </summary>
  public bool deserialize(string name, out bool value, bool optional) {
    if (!ContainsKey(name)) {
      value = false;
      return optional;
    }
    object objValue = this[name];
    if (objValue is bool) {
      value = (bool)objValue;
      return true;
    } else {
      value = false;
      return false;
    }
  }

  /// <summary>
  /// T needs a parameterless constructor so a target can be created and then filled by its own
  /// deserialize. A present entry that is not an HLNetObjectMap yields default(T) and the optional
  /// flag rather than false.
  /// </summary>
  public bool deserialize<T>(string name, out T value, bool optional)
                             where T : HLNetSerializableObject, new() {
    if (!ContainsKey(name)) {
      value = default(T);
      return optional;
    }
    HLNetObjectMap map = this[name] as HLNetObjectMap;
    if (map != null) {
      T v = default(T);
      // default(T) is non-null only when T is a value type; that instance is then filled directly,
      // otherwise new T() supplies one.
      if (v != null) {
        value = v;
      } else {
        value = new T();
      }
      return value.deserialize(map);
    } else {
      value = default(T);
      return optional;
    }
  }

  /// <summary>
  /// Reads a list of child maps back into objects, each filled by its own deserialize; a missing
  /// entry gives null and optional, and an element that is not a map or fails gives false.
  /// </summary>
  public bool deserialize<T>(string name, out T[] value, bool optional)
                             where T : HLNetSerializableObject, new() {
    value = null;
    ArrayList arr = this[name] as ArrayList;
    if (arr == null) {
      return optional && this[name] == null;
    }
    var items = new T[arr.Count];
    for (int i = 0; i < arr.Count; ++i) {
      HLNetObjectMap map = arr[i] as HLNetObjectMap;
      items[i] = new T();
      if (map == null || !items[i].deserialize(map)) {
        return false;
      }
    }
    value = items;
    return true;
  }

  /// <summary>
  /// A missing or null entry gives null and optional. The list is converted element by element; the
  /// first non-numeric element discards the partial array and returns null with false, while an
  /// empty list gives an empty array and true.
  /// </summary>
  public bool deserialize(string name, out int[] value, bool optional) {
    if (!ContainsKey(name)) {
      value = null;
      return optional;
    }
    object objValue = this[name];
    if (objValue == null) {
      value = null;
      return optional;
    }
    if (objValue is ArrayList) {
      var arr = objValue as ArrayList;
      value = new int[arr.Count];
      for (int i = 0; i < arr.Count; ++i) {
        object objElement = arr[i];
        if (!isNumeric(objElement)) {
          value = null;
          return false;
        }
        value[i] = Convert.ToInt32(objElement);
      }
      return true;
    } else {
      value = null;
      return false;
    }
  }

  public bool deserialize(string name, out long[] value, bool optional) {
    if (!ContainsKey(name)) {
      value = null;
      return optional;
    }
    object objValue = this[name];
    if (objValue == null) {
      value = null;
      return optional;
    }
    if (objValue is ArrayList) {
      var arr = objValue as ArrayList;
      value = new long[arr.Count];
      for (int i = 0; i < arr.Count; ++i) {
        object objElement = arr[i];
        if (!isNumeric(objElement)) {
          value = null;
          return false;
        }
        value[i] = Convert.ToInt64(objElement);
      }
      return true;
    } else {
      value = null;
      return false;
    }
  }

  public bool deserialize(string name, out float[] value, bool optional) {
    if (!ContainsKey(name)) {
      value = null;
      return optional;
    }
    object objValue = this[name];
    if (objValue == null) {
      value = null;
      return optional;
    }
    if (objValue is ArrayList) {
      var arr = objValue as ArrayList;
      value = new float[arr.Count];
      for (int i = 0; i < arr.Count; ++i) {
        object objElement = arr[i];
        if (!isNumeric(objElement)) {
          value = null;
          return false;
        }
        value[i] = Convert.ToSingle(objElement);
      }
      return true;
    } else {
      value = null;
      return false;
    }
  }
  public bool deserialize(string name, out double[] value, bool optional) {
    if (!ContainsKey(name)) {
      value = null;
      return optional;
    }
    object objValue = this[name];
    if (objValue == null) {
      value = null;
      return optional;
    }
    if (objValue is ArrayList) {
      var arr = objValue as ArrayList;
      value = new double[arr.Count];
      for (int i = 0; i < arr.Count; ++i) {
        object objElement = arr[i];
        if (!isNumeric(objElement)) {
          value = null;
          return false;
        }
        value[i] = Convert.ToDouble(objElement);
      }
      return true;
    } else {
      value = null;
      return false;
    }
  }

  /// <summary>
  /// Elements must be actual strings; a null element fails the is check and makes the whole read
  /// return false.
  /// </summary>
  public bool deserialize(string name, out string[] value, bool optional) {
    if (!ContainsKey(name)) {
      value = null;
      return optional;
    }
    object objValue = this[name];
    if (objValue == null) {
      value = null;
      return optional;
    }
    if (objValue is ArrayList) {
      var arr = objValue as ArrayList;
      value = new string[arr.Count];
      for (int i = 0; i < arr.Count; ++i) {
        object objElement = arr[i];
        if (!(objElement is string)) {
          value = null;
          return false;
        }
        value[i] = objElement as string;
      }
      return true;
    } else {
      value = null;
      return false;
    }
  }
  public bool deserialize(string name, out bool[] value, bool optional) {
    if (!ContainsKey(name)) {
      value = null;
      return optional;
    }
    object objValue = this[name];
    if (objValue == null) {
      value = null;
      return optional;
    }
    if (objValue is ArrayList) {
      var arr = objValue as ArrayList;
      value = new bool[arr.Count];
      for (int i = 0; i < arr.Count; ++i) {
        object objElement = arr[i];
        if (!(objElement is bool)) {
          value = null;
          return false;
        }
        value[i] = (bool)objElement;
      }
      return true;
    } else {
      value = null;
      return false;
    }
  }
}
