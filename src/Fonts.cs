/*
 * Lazily loads three weights of one font family from Resources on first use and keeps each in a
 * static field, so every later read returns the same Font.
 */
using UnityEngine;

public static class Fonts
{
  static Font _Regular;
  static Font _Light;
  static Font _Bold;

  public static Font Regular
  {
    get
    {
      if (_Regular == null)
      {
        _Regular = Resources.Load<Font>("Fonts/RobotoSlab-Regular");        
      }
      return _Regular;
    }
  }
  public static Font Light
  {
    get
    {
      if (_Light == null)
      {
        _Light = Resources.Load<Font>("Fonts/RobotoSlab-Light");        
      }
      return _Light;
    }
  }
  public static Font Bold
  {
    get
    {
      if (_Bold == null)
      {
        _Bold = Resources.Load<Font>("Fonts/RobotoSlab-Bold");        
      }
      return _Bold;
    }
  }
}
