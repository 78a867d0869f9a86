// Namespaces that the first commit's files import and that hold nothing of their own yet.
namespace ObroVik.MSO.List { }
namespace ObroVik.OL { }
namespace ObroVik.XL { }
namespace ObroVik.PPT { }
namespace ObroVik.Publisher { }
namespace ObroVik.MP { }
namespace ObroVik.Dr { }
