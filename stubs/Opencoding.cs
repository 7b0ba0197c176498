// Stand-in for the Opencoding developer console, which src/ only imports.
namespace Opencoding.Console { }
