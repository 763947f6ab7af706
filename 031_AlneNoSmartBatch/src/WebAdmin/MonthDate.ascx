<%@ Control Language="C#" %>
<input type="text" class="TextBox" name="<%= UniqueID %>" placeholder="yyyy-mm-dd" />
