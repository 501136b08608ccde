<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>No permission</title></head>
<body><p>You do not have permission to open this page.</p><p><a href="../../Default.aspx">Home</a></p></body>
</html>
