// Stand-in for two outside namespaces that two scripts name in a using line; nothing in them is called.
namespace UsefulWrappers { }
namespace UsefulExtensions { }
