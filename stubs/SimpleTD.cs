// Stand-in for the SimpleTD kit that IconButton and UISlider import; none of its types is used.
namespace SimpleTD { }
