/*
 * Describes each home-screen tab: its title, page and view-model types, selected and unselected
 * icon resource ids, an optional menu resource and its child pages. The pager adapter reads these
 * fields from JSON stored with the tab's request.
 */
using System;
using System.Collections.Generic;

namespace Renvevik.App.Droid.Views
{
  public class HomeTabFragment
  {
    public string TabTitle { get; set; }
    public Type FragmentType { get; set; }
    public Type ViewModelType { get; set; }
    public int TabIconSelected { get; set; }
    public int TabIconUnselected { get; set; }
    public int? MenuResource { get; set; }
    public List<HomeTabChildFragment> ChildFragments { get; set; }

    public HomeTabFragment(string tabTitle, Type fragmentType, Type viewModelType, int tabIconSelected, int tabIconUnselected, int? menuResource,
      List<HomeTabChildFragment> childFragments = null)
    {
      TabTitle = tabTitle;
      FragmentType = fragmentType;
      ViewModelType = viewModelType;
      TabIconSelected = tabIconSelected;
      TabIconUnselected = tabIconUnselected;
      MenuResource = menuResource;

      // ChildFragments is never null after construction, so callers can loop over it without a
      // check.
      ChildFragments = childFragments ?? new List<HomeTabChildFragment>();
    }
  }

  /// <summary>
  /// One child page inside a home tab: its fragment and view-model types, a tag string and an
  /// optional menu resource.
  /// </summary>
  public class HomeTabChildFragment
  {
    public Type FragmentType { get; set; }
    public Type ViewModelType { get; set; }
    public string Tag { get; set; }
    public int? MenuResource { get; set; }

    public HomeTabChildFragment(Type fragmentType, Type viewModelType, string tag, int? menuResource)
    {
      FragmentType = fragmentType;
      ViewModelType = viewModelType;
      Tag = tag;
      MenuResource = menuResource;
    }
  }
}
